/*
 * Accepts MRZ lines made only of digits, capitals, whitespace, '<' and '*'.
 */
using System.Text.RegularExpressions;

namespace SELVARIA.MRZ
{
    static class CharactersValidator
    {
        public static bool IsValid(string[] mrzText)
        {
            bool isValid = true;

            foreach (var text in mrzText)
            {
                // One failing line makes the result false. An empty line fails, but an empty array
                // passes.
                isValid &= Regex.IsMatch(text, @"^[0-9A-Z\s\<\*]+$", RegexOptions.Compiled);
            }

            return isValid;
        }
    }
}
