/*
 * Maps three-letter hair colour codes to readable names. GetColor returns the code itself when it
 * is unknown, so callers get text back for any non-null code. Contains lets callers tell a known
 * code from a passed-through one. The lookups are case-sensitive, and both BRO and BRN read
 * "Brown".
 */
using System.Collections.Generic;

namespace SELVARIA.AnsiD20
{
    public static class HairColor
    {
        static readonly Dictionary<string, string> hairColor;
        static HairColor()
        {
            // let's see if we have more readable value
            hairColor = new Dictionary<string, string>();
            hairColor.Add("BAL", "Bald");
            hairColor.Add("BLK", "Black");
            hairColor.Add("BLN", "Blond");
            hairColor.Add("BRO", "Brown");
            hairColor.Add("GRY", "Grey");
            hairColor.Add("RED", "Red/Auburn");
            hairColor.Add("BRN", "Brown");
            hairColor.Add("SDY", "Sandy");
            hairColor.Add("WHI", "White");
            hairColor.Add("UNK", "Unknown");
        }

        public static string GetColor(string colorCode)
        {
            string countryCodeResult;
            // A null colorCode throws ArgumentNullException from the dictionary.
            if (hairColor.TryGetValue(colorCode, out countryCodeResult))
                return countryCodeResult;
            else
                return colorCode;
        }

        public static bool Contains(string colorCode)
        {
            return hairColor.ContainsKey(colorCode);
        }
    }
}
