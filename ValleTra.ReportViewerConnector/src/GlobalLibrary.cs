using System;
using System.Threading;

namespace ValleTra.GlobalLibrary
{
	public static class XmlSerializers
	{
		/// <summary>
		/// Decodes Guid.ToByteArray() in base64 with '-' for '+', '_' for '/' and no padding;
		/// Guid.Empty for text that is no such id.
		/// </summary>
		public static Guid DecodeID(string encodedId)
		{
			if (encodedId.Length != 22) return Guid.Empty;
			try { return new Guid(Convert.FromBase64String(encodedId.Replace('-', '+').Replace('_', '/') + "==")); }
			catch (FormatException) { return Guid.Empty; }
		}
	}

	public static class ReportState
	{
		/// <summary>
		/// The user signed in to this request.
		/// </summary>
		public static string UserId
		{
			get { return Thread.CurrentPrincipal.Identity.Name; }
		}
	}

	public class TimeZoneInformation
	{
		private readonly TimeZoneInfo zone;

		/// <param name="timeZoneId">Such as Europe/Berlin.</param>
		public TimeZoneInformation(string timeZoneId)
		{
			zone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
		}

		public DateTime FromUniversalTime(DateTime universalTime)
		{
			return TimeZoneInfo.ConvertTimeFromUtc(universalTime, zone);
		}
	}
}
