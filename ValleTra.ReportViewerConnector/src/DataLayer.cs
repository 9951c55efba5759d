using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;

using ValleTra.GlobalLibrary;

namespace ValleTra.DataLayer
{
	internal static class Database
	{
		/// <summary>
		/// Hands on each row of sql, run with values as @p0, @p1, ...
		/// </summary>
		internal static void Read(string sql, Action<IDataRecord> read, params object[] values)
		{
			using (SqliteConnection connection = new SqliteConnection(ConfigurationManager.ConnectionStrings["ValleTra"].ConnectionString))
			using (SqliteCommand command = new SqliteCommand(sql, connection))
			{
				for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
				connection.Open();
				using (IDataReader reader = command.ExecuteReader())
					while (reader.Read()) read(reader);
			}
		}

		/// <summary>
		/// Days and copies from columns i and i + 1; null when they are null.
		/// </summary>
		internal static Retention ReadRetention(IDataRecord r, int i)
		{
			return r.IsDBNull(i) ? null : new Retention { RetentionDays = r.GetInt32(i), RetentionCount = r.GetInt32(i + 1) };
		}
	}

	/// <summary>
	/// Reports are kept for a number of days, or else as a number of copies.
	/// </summary>
	public class Retention
	{
		public int RetentionDays;
		public int RetentionCount;
	}

	public class Report
	{
		public string Name = string.Empty;
		public string Owner = string.Empty;
	}

	public class InternalRecipient
	{
		public string UserId = string.Empty;

		/// <summary>
		/// Null when the recipient has no retention of its own.
		/// </summary>
		public Retention Retention = null;
	}

	public class ReportSchedule
	{
		public Report ReportInfo = new Report();
		public string Description = string.Empty;
		public string OwnerId = string.Empty;
		public InternalRecipient[] InternalRecipients = new InternalRecipient[] { };
		public Retention Retention = new Retention();
	}

	public class CompletedReport
	{
		/// <summary>
		/// Guid.Empty when there is no such run.
		/// </summary>
		public Guid ReportId = Guid.Empty;
		public ReportSchedule ReportSchedule = new ReportSchedule();

		/// <summary>
		/// When the report ran, in UTC.
		/// </summary>
		public DateTime ReportDate = DateTime.MinValue;
		public byte[] ReportContents = null;

		public CompletedReport(Guid runReportId)
		{
			string scheduleId = null;
			Database.Read("SELECT r.Id, r.Name, r.Owner, s.Description, s.OwnerId, s.RetentionDays, s.RetentionCount, c.ReportDate, c.ReportContents, s.Id"
				+ " FROM CompletedReport c JOIN ReportSchedule s ON s.Id = c.ScheduleId JOIN Report r ON r.Id = s.ReportId WHERE c.Id = @p0",
				r =>
				{
					ReportId = new Guid(r.GetString(0));
					ReportSchedule = new ReportSchedule
					{
						ReportInfo = new Report { Name = r.GetString(1), Owner = r.GetString(2) },
						Description = r.GetString(3),
						OwnerId = r.GetString(4),
						Retention = Database.ReadRetention(r, 5)
					};
					ReportDate = r.GetDateTime(7);
					ReportContents = r.GetValue(8) as byte[];
					scheduleId = r.GetString(9);
				}, runReportId.ToString());

			List<InternalRecipient> recipients = new List<InternalRecipient>();
			Database.Read("SELECT UserId, RetentionDays, RetentionCount FROM InternalRecipient WHERE ScheduleId = @p0",
				r => recipients.Add(new InternalRecipient { UserId = r.GetString(0), Retention = Database.ReadRetention(r, 1) }), scheduleId);
			ReportSchedule.InternalRecipients = recipients.ToArray();
		}
	}

	public class CompletedReportViewer
	{
		/// <summary>
		/// Guid.Empty when the user has no entry.
		/// </summary>
		public Guid RunReportId = Guid.Empty;
		public string ReportName = string.Empty;
		public bool IsHidden = false;
		public DateTime ExpirationDate = DateTime.MaxValue;

		public CompletedReportViewer(Guid runReportId, string userId)
		{
			Database.Read("SELECT ifnull(ReportName, ''), IsHidden, ExpirationDate FROM CompletedReportViewer WHERE RunReportId = @p0 AND UserId = @p1",
				r =>
				{
					RunReportId = runReportId;
					ReportName = r.GetString(0);
					IsHidden = r.GetBoolean(1);
					if (!r.IsDBNull(2)) ExpirationDate = r.GetDateTime(2);
				}, runReportId.ToString(), userId);
		}
	}

	public class UserSettings
	{
		public TimeZoneInformation TimeZone = new TimeZoneInformation("UTC");
		public string TimeFormat = "HH:mm";

		public UserSettings(string userId)
		{
			Database.Read("SELECT TimeZone, TimeFormat FROM UserSettings WHERE UserId = @p0",
				r => { TimeZone = new TimeZoneInformation(r.GetString(0)); TimeFormat = r.GetString(1); }, userId);
		}
	}

	public static class ScheduledReport
	{
		public static string ShortDateTimeFormat(DateTime dateTime, string timeFormat)
		{
			return dateTime.ToShortDateString() + " " + dateTime.ToString(timeFormat);
		}

		/// <summary>
		/// ranOn plus the retention's days; DateTime.MaxValue when it keeps copies instead.
		/// </summary>
		public static DateTime ComputeRetentionExpirationDate(Retention retention, DateTime ranOn)
		{
			return retention.RetentionDays > 0 ? ranOn.AddDays(retention.RetentionDays) : DateTime.MaxValue;
		}
	}
}
