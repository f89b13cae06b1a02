/*
 * Date helpers, plus a small filter that drops empty lines from split track text.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Security;

namespace SELVARIA
{
    /// <summary>
    /// Collection of useful extension methods
    /// </summary>
    static public class DateTimeExtension
    {
        public static string ValidateDaysInMonth(string eyy, string emm, string dd)
        {
            // Clamps the day to the month's length, so year "2001", month "02", day "30" gives
            // "28". Non-numeric input throws.
            int maxdays = DateTime.DaysInMonth(Int32.Parse(eyy), Int32.Parse(emm));
            return Int32.Parse(dd) > maxdays ? maxdays.ToString(CultureInfo.InvariantCulture) : dd;
        }

        /// <summary>
        /// Only a FormatException becomes false, with dt set to DateTime.MinValue. Other
        /// exceptions, such as one for a null string, propagate.
        /// </summary>
        public static bool TryParseExact(string dts, string format, IFormatProvider fp, DateTimeStyles style, out DateTime dt)
        {
            try
            {
                dt = DateTime.ParseExact(dts, format, fp, style);
                return true;
            }
            catch (FormatException)
            {
                dt = DateTime.MinValue;
                return false;
            }
        }
    }

    public static class Methods
    {
        //http://www.codeproject.com/Articles/54036/Understanding-Where-Select-Present-on-Framework-3
        public static IEnumerable<T> Where<T>(IEnumerable<T> items, WhereDelegate<T> fn)
        {
            // Lazy: each item is tested only when the result is enumerated.
            foreach (T item in items)
                if (fn(item)) // desired condition we passed to our method to filter by?
                    yield return item; // yield the item to the returned IEnumerable
        }

        public static List<string> CleanupTracks(string[] tracks)
        {
            // Keeps lines longer than one character that are not made only of CR and LF. For
            // example, "\r\n" passes the first filter but is dropped by the second.
            var first_not_empty = Where<string>(tracks, s => s.Length > 1);
            var second_not_empty = Where<string>(first_not_empty, t => !string.IsNullOrEmpty(t.Replace("\r", "").Replace("\n", "")));

            return new List<string>(second_not_empty);
        }
    }
}
