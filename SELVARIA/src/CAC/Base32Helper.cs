/*
 * Converts base-32 digit strings to numbers and day counts to dates.
 */
using System;

namespace SELVARIA.CAC
{
    static class Base32Helper
    {
        /// <summary>
        /// Sums each digit times 32 to the power of its position from the right, so "1A" gives 1*32
        /// + 10 = 42.
        /// </summary>
        public static double FromBase32(string encoderNumber)
        {
            double b = encoderNumber.Length - 1;
            double val = 0;

            foreach (char c in encoderNumber)
            {
                val = val + FromChr(c) * System.Math.Pow(32, b);
                b--;
            }
            return val;
        }

        static double FromChr(char c)
        {
            int charcode = Convert.ToInt32(c);
            // Letters count from 10 upward ('A'=10, 'V'=31), and other characters count by their
            // offset from '0'.
            if (charcode >= 65) // 65 = A
            {
                return charcode - 55; // Because "A" is actually 10
            }
            else
            {
                return charcode - 48;
            }
        }

        /// <summary>
        /// DAY 1 IS 1-JAN-1000 
        /// THEREFORE -365 IS 31-DEC-999 
        /// </summary>
        /// <param name="days"></param>
        /// <returns></returns>
        public static DateTime DaysToDate(double days)
        {
            // Counts from 1 Jan 1000, so 0 gives 1 Jan 1000 and 1 gives 2 Jan 1000.
            TimeSpan duration = TimeSpan.FromDays(days);
            DateTime dt = new DateTime(1000, 01, 01);
            return dt + duration;
        }

    }
}
