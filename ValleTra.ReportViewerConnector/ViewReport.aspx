<%@ Page Language="C#" %>
<%@ Import Namespace="ValleTra.ReportViewerConnector" %>
<script runat="server">
ReportViewerInfo info;
void Page_Load()
{
	info = new ReportViewerInfo(Request["id"]);
	if (info.ReportContents == null) { Response.StatusCode = 404; Response.Write("No such report."); Response.End(); }
	if (Request["download"] == "1") { Response.BinaryWrite(info.ReportContents); Response.End(); }
}
</script>
<html><body>
<p>In archive: <%: info.ReportNameInArchive %></p>
<p>Report: <%: info.ReportName %> (<%: info.ReportDescription %>)</p>
<p>Ran on: <%: info.ReportRanOnFormatted %></p>
<p>Owners: schedule <%: info.ScheduleOwnerId %>, report <%: info.ReportOwnerId %></p>
<p>Kept: <%: info.RetainReportUntilFormatted.Length > 0 ? "until " + info.RetainReportUntilFormatted : info.RetentionCopies + " copies" %></p>
</body></html>
