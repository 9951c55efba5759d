using System;

using ValleTra.DataLayer;
using ValleTra.GlobalLibrary;

namespace ValleTra.ReportViewerConnector
{
	/// <summary>
	/// Provides a report viewer allowing access with encoded GUIDs.
	/// </summary>
	public class ReportViewerInfo : System.Web.UI.Page
	{
		/// <summary>
		/// Report name specified in the report.
		/// </summary>
		public readonly string ReportName = string.Empty;

		/// <summary>
		/// Report description specified in the schedule.
		/// </summary>
		public readonly string ReportDescription = string.Empty;

		/// <summary>
		/// Report name specified in the archive.
		/// </summary>
		public readonly string ReportNameInArchive = string.Empty;

		/// <summary>
		/// Report creation timestamp.
		/// </summary>
		public readonly DateTime ReportRanOn = DateTime.Today;

		/// <summary>
		/// Report creation timestamp, formatted for local display.
		/// </summary>
		public readonly string ReportRanOnFormatted = string.Empty;

		/// <summary>
		/// Id of report schedule owner.
		/// </summary>
		public readonly string ScheduleOwnerId = string.Empty;

		/// <summary>
		/// Report retention expiration date.
		/// </summary>
		public readonly DateTime RetainReportUntil = DateTime.MaxValue;

		/// <summary>
		/// Report retention expiration date, formatted for local display.
		/// </summary>
		public readonly string RetainReportUntilFormatted = string.Empty;

		/// <summary>
		/// Id of report owner.
		/// </summary>
		public readonly string ReportOwnerId = string.Empty;

		/// <summary>
		/// Retention copies specified in the report schedule.
		/// </summary>
		public readonly int RetentionCopies = 0;

		/// <summary>
		/// Completed report contents.
		/// </summary>
		public readonly byte[] ReportContents = null;

		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		/// <param name="encodedId">
		/// Url friendly encoded report id.
		/// </param>
		public ReportViewerInfo(string encodedId)
		{
			if (string.IsNullOrEmpty(encodedId)) return;

			Guid runReportId = XmlSerializers.DecodeID(encodedId);

			CompletedReportViewer reportViewer
				= new CompletedReportViewer(runReportId, ReportState.UserId);

			// The viewer entry is looked up for this user; if it carries a different report id or
			// is hidden, every field keeps its default.
			if (reportViewer.RunReportId != runReportId || reportViewer.IsHidden) return;

			CompletedReport completedReport = new CompletedReport(runReportId);

			if (completedReport.ReportId.Equals(Guid.Empty)) return;

			ValleTra.DataLayer.Report report = completedReport.ReportSchedule.ReportInfo;

			// The name given in the archive entry is preferred; an empty name falls back to the
			// schedule description.
			if (reportViewer.ReportName.Length > 0) ReportNameInArchive = reportViewer.ReportName;
			else ReportNameInArchive = completedReport.ReportSchedule.Description;

			ReportName = report.Name;
			ReportDescription = completedReport.ReportSchedule.Description;

			ReportRanOn = completedReport.ReportDate;

			ScheduleOwnerId = completedReport.ReportSchedule.OwnerId;

			ReportOwnerId = report.Owner;

			UserSettings userSettings = new UserSettings(ReportState.UserId);

			TimeZoneInformation tz = userSettings.TimeZone;

			// The stored run time is relabelled as UTC without shifting its ticks, so that it can
			// be converted to the user's time zone.
			DateTime timestamp = new DateTime(ReportRanOn.Ticks, DateTimeKind.Utc);
			DateTime localTime = tz.FromUniversalTime(timestamp);

			ReportRanOnFormatted = ScheduledReport.ShortDateTimeFormat(localTime, userSettings.TimeFormat);

			InternalRecipient recipient = null;

			// The first internal recipient matching the signed-in user supplies per-user retention
			// settings.
			for (int i = 0; i < completedReport.ReportSchedule.InternalRecipients.Length; i++)
			{
				if (completedReport.ReportSchedule.InternalRecipients[i].UserId == ReportState.UserId)
				{
					recipient = completedReport.ReportSchedule.InternalRecipients[i];
					break;
				}
			}

			// An expiration date kept with the viewer entry takes precedence over any date
			// computed from retention settings.
			if (reportViewer.ExpirationDate != DateTime.MaxValue) RetainReportUntil = reportViewer.ExpirationDate;
			else
			{
				if (recipient != null && recipient.Retention != null)
					RetainReportUntil = ScheduledReport.ComputeRetentionExpirationDate(recipient.Retention, ReportRanOn);
			}

			// When neither the viewer's expiration date nor the recipient's own retention gave a
			// date, the schedule's retention is used.
			if (RetainReportUntil == DateTime.MaxValue)
				RetainReportUntil = ScheduledReport.ComputeRetentionExpirationDate(completedReport.ReportSchedule.Retention, ReportRanOn);
			// Retention dates more than 100 years past today are treated as never expiring, so
			// they get no formatted date and fall into the retention-copies branch below.
			if (RetainReportUntil > DateTime.Today.AddYears(100)) RetainReportUntil = DateTime.MaxValue;

			// RetainReportUntilFormatted stays empty when there is no expiration date.
			if (RetainReportUntil < DateTime.MaxValue)
			{
				timestamp = new DateTime(RetainReportUntil.Ticks, DateTimeKind.Utc);
				localTime = tz.FromUniversalTime(timestamp);

				RetainReportUntilFormatted = ScheduledReport.ShortDateTimeFormat(localTime, userSettings.TimeFormat);
			}

			RetentionCopies = 0;

			// Retention copies are reported only when no expiration date applies; a recipient's
			// own retention takes precedence over the schedule's.
			if (RetainReportUntil == DateTime.MaxValue)
			{
				if (recipient != null && recipient.Retention != null) RetentionCopies = recipient.Retention.RetentionCount;
				else RetentionCopies = completedReport.ReportSchedule.Retention.RetentionCount;
			}

			ReportContents = completedReport.ReportContents;
		}
	}
}
