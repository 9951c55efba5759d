/*
 * Declares a base class whose public fields a caller fills (report location or contents,
 * credentials, names, schedule, save format and parameter values) before calling CreateReport or
 * GetReportParameters, which subclasses may override. The base versions report failure with null
 * results, or return an empty parameter list. Parameter descriptions carry a type, a numeric range
 * and optional choices.
 */
using System;
using System.Collections.Generic;

namespace ValleTra.ReportConnector
{
    public class ReportsConnectorInterface
    {
        public string ReportFileLocation = string.Empty;
        public byte[] ReportFileContents = null;

        /// <summary>
        /// Starts as an empty array rather than null, so it can be enumerated without a null check.
        /// </summary>
        public string[] ExtraDllsToLoad = new string[] { };
        public string ExtraInfo = string.Empty;
        public string DataSourceInfo = string.Empty;
        public string UserName = string.Empty;
        public string Password = string.Empty;
        public string ReportName = string.Empty;
        public string ReportDescription = string.Empty;
        public string ScheduleName = string.Empty;
        public string SaveFormat = string.Empty;

        public List<ReportParameterValue> Parameters = new List<ReportParameterValue>();

        public ReportsConnectorInterface() { }
        /// <summary>
        /// The base version clears both outputs and returns false, so a caller gets failure unless
        /// a subclass overrides it.
        /// </summary>
        public virtual bool CreateReport(out string errorMessages, out byte[] results)
        {
            errorMessages = string.Empty;
            results = null;
            return false;
        }

        public virtual List<ReportParameter> GetReportParameters(out string errorMessage)
        {
            errorMessage = string.Empty;
            // A new empty list is returned rather than null.
            return new List<ReportParameter>();
        }
    }
    public class ReportParameterValue
    {
        public object Value;
        public string Description = string.Empty;
        public string ParameterNameInReport = string.Empty;
        public ReportParameterType Type = ReportParameterType.Unknown;
        public ReportParameterValue() { }
    }

    public class ReportParameter
    {
        public object Value;
        public string Description = string.Empty;
        public string ParameterNameInReport = string.Empty;
        public ReportParameterType Type = ReportParameterType.Unknown;
        /// <summary>
        /// Together with RangeHigh, the default spans the whole double range, so an unset range
        /// sets no bound.
        /// </summary>
        public double RangeLow = double.MinValue;
        public double RangeHigh = double.MaxValue;
        /// <summary>
        /// Null here means no list of choices was given.
        /// </summary>
        public string[] Choices = null;
        public ReportParameter() { }
    }

    public enum ReportParameterType
    {
        Unknown,
        Boolean,
        Integer,
        Float,
        String,
        Choices,
        Date_And_Time,
    }
}
