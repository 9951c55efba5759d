/*
 * Rebuilds a small SQLite database before each test, signs a user in on the current thread and
 * checks what ReportViewerInfo shows for one run. The rows cover recipients with and without their
 * own retention, viewers who are not recipients, a hidden entry and ids that match no run.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using Mono.Data.Sqlite;
using ValleTra.ReportViewerConnector;
using Xunit;

public class ReportViewerInfoTests
{
	// A run's id, as stored and as encoded.
	const string Id = "fbfbfbfb-fbfb-fbfb-fbfb-fbfbfbfbfbfb", Run = "-_v7-_v7-_v7-_v7-_v7-w";

	static ReportViewerInfoTests()
	{
		// Once System.Web starts, Mono reads a site's configuration: App.config is put back.
		FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
		object appConfig = configSystem.GetValue(null);
		new System.Web.UI.Page();
		configSystem.SetValue(null, appConfig);
	}

	/// <summary>
	/// Opens the same ValleTra connection string that Database.Read uses, so the code under test
	/// reads the seeded rows.
	/// </summary>
	readonly SqliteConnection db = new SqliteConnection(ConfigurationManager.ConnectionStrings["ValleTra"].ConnectionString);

	public ReportViewerInfoTests()
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		// xUnit makes a new instance for each test, so the database is deleted and rebuilt from
		// schema.sql every time.
		File.Delete(Path.Combine(dir, "ValleTra.db"));
		db.Open();
		new SqliteCommand(File.ReadAllText(Path.Combine(dir, "schema.sql")), db).ExecuteNonQuery();
		// Values go in column order. ann and ivy have their own 7-day, 2-copy retention, while dan
		// has none, so the tests expect the schedule's 30 days and 4 copies for him.
		Insert("Report", Id, "Sales", "bob");
		Insert("ReportSchedule", "s", Id, "Weekly sales", "carl", 30, 4);
		Insert("InternalRecipient", "s", "ann", 7, 2);
		Insert("InternalRecipient", "s", "ivy", 7, 2);
		Insert("InternalRecipient", "s", "dan", null, null);
		Insert("CompletedReport", Id, "s", "2026-07-01 12:30:00", new byte[] { 1, 2 });
		// ann, dan and ivy are recipients; eve, joe and fay only have viewer entries, and fay's is
		// hidden.
		Insert("CompletedReportViewer", Id, "ann", "My sales", 0, null);
		Insert("CompletedReportViewer", Id, "dan", "", 0, null);
		Insert("CompletedReportViewer", Id, "eve", null, 0, "2026-12-24 00:00:00");
		Insert("CompletedReportViewer", Id, "ivy", "Ivy's", 0, "2200-01-01 00:00:00");
		Insert("CompletedReportViewer", Id, "joe", "Joe's", 0, "2200-01-01 00:00:00");
		Insert("CompletedReportViewer", Id, "fay", "Hidden", 1, null);
		Insert("UserSettings", "ann", "Europe/Berlin", "h:mm tt");
		db.Close();
		// Fixes short dates to the M/d/yyyy form that the expected strings use.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
	}

	void Insert(string table, params object[] values)
	{
		// With three values this gives INSERT INTO t VALUES (@p0, @p1, @p2).
		SqliteCommand command = new SqliteCommand("INSERT INTO " + table + " VALUES (@p" + string.Join(", @p", Enumerable.Range(0, values.Length)) + ")", db);
		for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
		command.ExecuteNonQuery();
	}

	static ReportViewerInfo View(string user, string encodedId)
	{
		// ReportState.UserId reads this principal's name.
		Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(user), new string[] { });
		return new ReportViewerInfo(encodedId);
	}

	[Fact]
	public void UserSeesRunFromTheirArchive()
	{
		ReportViewerInfo info = View("ann", Run);

		Assert.Equal("My sales|Sales|Weekly sales|carl|bob", string.Join("|", info.ReportNameInArchive, info.ReportName, info.ReportDescription, info.ScheduleOwnerId, info.ReportOwnerId));
		// 12:30 UTC is 14:30 in Europe/Berlin in July, shown in ann's h:mm tt format; adding her 7
		// days gives 7/8.
		Assert.Equal("7/1/2026 2:30 PM", info.ReportRanOnFormatted);
		Assert.Equal("7/8/2026 2:30 PM", info.RetainReportUntilFormatted);
		Assert.Equal(0, info.RetentionCopies);
		Assert.Equal(new byte[] { 1, 2 }, info.ReportContents);
	}

	[Theory]
	[InlineData("eve", "Weekly sales", "12/24/2026 00:00", 0)]
	[InlineData("dan", "Weekly sales", "7/31/2026 12:30", 0)]
	[InlineData("ivy", "Ivy's", "", 2)]
	[InlineData("joe", "Joe's", "", 4)]
	public void KeptUntilAndArchiveName(string user, string nameInArchive, string keptUntil, int copies)
	{
		// Expected: eve keeps her own date; dan gets the run date plus 30 days, in UTC and HH:mm;
		// ivy and joe, kept by copies, show no date. A null or empty archive name becomes the
		// description.
		ReportViewerInfo info = View(user, Run);

		Assert.Equal(nameInArchive + "|" + keptUntil + "|" + copies, info.ReportNameInArchive + "|" + info.RetainReportUntilFormatted + "|" + info.RetentionCopies);
	}

	[Theory]
	[InlineData("fay", Run)]
	[InlineData("gus", Run)]
	[InlineData("ann", "IiIiIiIiIiIiIiIiIiIiIg")]
	[InlineData("ann", "not-an-id")]
	[InlineData("ann", "")]
	public void NothingIsShown(string user, string encodedId)
	{
		// fay's entry is hidden, gus has none, and the remaining ids are not the encoded run.
		ReportViewerInfo info = View(user, encodedId);

		Assert.Equal("|||0|" + DateTime.MaxValue, info.ReportName + "|" + info.ReportNameInArchive + "|" + info.ReportRanOnFormatted + "|" + info.RetentionCopies + "|" + info.RetainReportUntil);
		Assert.Null(info.ReportContents);
	}
}
