/*
 * Checks that a plain ReportsConnectorInterface returns no parameters, no report and empty
 * messages, so callers see a failure with no error text.
 */
using ValleTra.ReportConnector;
using Xunit;

public class ReportsConnectorTests
{
    [Fact]
    public void BaseClassGivesNoReportAndNoParameters()
    {
        ReportsConnectorInterface connector = new ReportsConnectorInterface();
        string message;
        byte[] results;

        Assert.Empty(connector.GetReportParameters(out message));
        Assert.Equal(string.Empty, message);
        Assert.False(connector.CreateReport(out message, out results));
        Assert.Equal(string.Empty, message);
        Assert.Null(results);
    }
}
