/*
 * Builds a case-insensitive lookup from country names or aliases to codes, using a tab-separated
 * resource in which the first column of each line is the code and every further column is a name.
 * A name that repeats across lines throws inside the static constructor, which makes the whole
 * class unusable.
 */
using System;
using System.Collections.Generic;

namespace SELVARIA
{
	public static class ISO3166Alpha3Converter
	{
        readonly static Dictionary<string, string> _codes;
        static ISO3166Alpha3Converter()
        {
            _codes = new Dictionary<string, string>();
            string[] country_lines = CommonAccessCardResources.ISO3166codes.Split('\n');
            foreach (var line in country_lines)
            {
                string[] cols = line.Split('\t');
                string countryCode = cols[0];
                for (int i = 1; i < cols.Length; i++)
                {
                    var str = cols[i];
                    // Keys are uppercased here, and ToCode uppercases its input, which makes
                    // lookups ignore case.
                    _codes.Add(str.ToUpper(), countryCode);
                }
            }
        }

		public static string ToCode(string country)
		{
            string code;
			// An unknown country gives "" instead of null. A null argument throws.
			_codes.TryGetValue(country.ToUpper(), out code);			
			return code ?? "";
		}
		
		public static bool IsValid(string code)
		{
			return _codes.ContainsValue(code);
		}
		
		/// <summary>
		/// Scans linearly and returns the first matching key, which is the uppercased name, or an
		/// empty string when nothing matches.
		/// </summary>
		public static string ToCountry(string countryCode)
		{
            foreach (var pair in _codes)
            {
                if (pair.Value == countryCode)
                    return pair.Key;
            }
            return string.Empty;
 		}		
	}
}
