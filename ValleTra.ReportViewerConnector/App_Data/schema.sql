CREATE TABLE Report (Id TEXT PRIMARY KEY, Name TEXT, Owner TEXT);
CREATE TABLE ReportSchedule (Id TEXT PRIMARY KEY, ReportId TEXT, Description TEXT, OwnerId TEXT, RetentionDays INTEGER, RetentionCount INTEGER);
CREATE TABLE InternalRecipient (ScheduleId TEXT, UserId TEXT, RetentionDays INTEGER, RetentionCount INTEGER);
CREATE TABLE CompletedReport (Id TEXT PRIMARY KEY, ScheduleId TEXT, ReportDate TEXT, ReportContents BLOB);
CREATE TABLE CompletedReportViewer (RunReportId TEXT, UserId TEXT, ReportName TEXT, IsHidden INTEGER, ExpirationDate TEXT);
CREATE TABLE UserSettings (UserId TEXT PRIMARY KEY, TimeZone TEXT, TimeFormat TEXT);
