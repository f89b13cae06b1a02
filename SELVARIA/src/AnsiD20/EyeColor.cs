/*
 * Maps three-letter eye colour codes to display names, falling back to the code itself when no
 * entry matches.
 */
using System.Collections.Generic;
namespace SELVARIA.AnsiD20
{
	public static class EyeColor
	{
		private static readonly Dictionary<string, string> eyeColor; // Ansi 007 from 2000 to 2005. D38 from 2005 to now.
		static EyeColor()
		{
			eyeColor = new Dictionary<string, string>();
			eyeColor.Add("BLK", "Black");
			eyeColor.Add("BLU", "Blue");
			eyeColor.Add("BRO", "Brown");
			eyeColor.Add("BRN", "Brown");
			eyeColor.Add("GRY", "Gray");
			eyeColor.Add("GRN", "Green");
			eyeColor.Add("HAZ", "Hazel");
			eyeColor.Add("MAR", "Maroon");
			eyeColor.Add("PNK", "Pink");

			eyeColor.Add("DIC", "Dichromatic");
			eyeColor.Add("UNK", "Unknown");
		}

		public static string GetColor(string colorCode)
		{
			string eye;
			// The lookup is case-sensitive, so "blu" comes back unchanged, and a null code throws
			// ArgumentNullException.
			if (eyeColor.TryGetValue(colorCode, out eye))
			{
				return eye;
			}

			return colorCode;
		}

		/// <summary>
		/// Lets callers tell a known code from GetColor's pass-through fallback.
		/// </summary>
		public static bool Contains(string colorCode)
		{
			return eyeColor.ContainsKey(colorCode);
		}
	}
}
