using System;

namespace VSOnlineCE.Core.Globalization
{
    public class TimeFormatter : IDateTimeFormatter
    {
		/// <summary>
		/// Formats a DateTime value as a time string.
		/// </summary>
		/// <param name="dateTime">The DateTime value to be formatted.</param>
		public string Format(DateTime dateTime)
		{
			// Uses a 24-hour clock with no date.
			return dateTime.ToString("HH:mm:ss");
		}
	}
}
