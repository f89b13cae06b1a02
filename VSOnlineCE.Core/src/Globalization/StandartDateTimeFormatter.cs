using System;

namespace VSOnlineCE.Core.Globalization
{
    public class StandartDateTimeFormatter : IDateTimeFormatter
    {
		/// <summary>
		/// Formats a DateTime value as a date and time string.
		/// </summary>
		/// <param name="dateTime">The DateTime value to be formatted.</param>
		public string Format(DateTime dateTime)
		{
			// Uses a US-style month/day date with a two-digit year and 24-hour time.
			return dateTime.ToString("MM/dd/yy HH:mm:ss");
		}
	}
}
