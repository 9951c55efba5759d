/*
 * Fills a report request with a name and two parameters, prints how many parameters the connector
 * returns, then prints the report's size or, when CreateReport fails, its message.
 */
using System;
using ValleTra.ReportConnector;

// A report scheduler's part: fills a request, asks for its parameters and the report.
class Program
{
    static void Main()
    {
        ReportsConnectorInterface connector = new ReportsConnectorInterface();
        connector.ReportName = "Sales";
        connector.Parameters.Add(new ReportParameterValue { ParameterNameInReport = "Region", Value = "North" });
        connector.Parameters.Add(new ReportParameterValue { ParameterNameInReport = "Month", Value = 11 });
        string message;
        byte[] results;

        Console.WriteLine(connector.GetReportParameters(out message).Count + " parameters " + message);
        // A failed call may leave the message empty, so a fallback text is printed instead.
        if (connector.CreateReport(out message, out results)) Console.WriteLine(results.Length + " bytes");
        else Console.WriteLine("No report: " + (message.Length > 0 ? message : "no error given"));
    }
}
