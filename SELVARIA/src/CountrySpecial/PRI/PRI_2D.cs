/*
 * Reads a dash-separated Puerto Rico licence string into named fields through a chain of step
 * methods. Each step matches the head of the text with a regex, adds one entry to _fields, and
 * returns a closure that runs the next step on the rest of the text. Parse drives the chain by
 * calling the current step until one returns null, then wraps the collected fields in a result.
 * The fixed order is: license number, expiration date, first, middle and last name, two skipped
 * fields, gender, then a Country entry.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SELVARIA.CountrySpecial.PRI
{
    [CountrySpecialParser("Puerto Rico", Priority = 1,
        Guid = "{3514F605-395C-47AB-AC79-ABAB67E3DB0D}", CountryCode = "PRI")]
    class PRI_2D : IParser
    {
        /// <summary>
        /// Each step returns the next step, or null to stop the loop in Parse. Returned closures
        /// ignore their argument and use the remainder they captured.
        /// </summary>
        protected delegate FuncT FuncT(string text);

        protected Dictionary<string, string> _fields = new Dictionary<string, string>();

        private FuncT LicenseNumber(string text)
        {
            // Takes the leading digits before the first dash, so "1234567-5ENE2025-..." stores
            // "1234567".
            var licParse = Regex.Match(text, @"^(?<lic>\d+)-(?<text>.*)$");
            if (licParse.Success)
            {
                var lic = licParse.Groups["lic"].Value;
                var nextLine = licParse.Groups["text"].Value;
                _fields.Add(AamvaFields.LicenseNumber, lic);
                return _ => ExpDate(nextLine);
            }
            else
                return null;
        }

        protected static readonly Dictionary<string, string> _months = new Dictionary<string, string>()
        {
            { "ENE", "01"},
            { "FEB", "02"},
            { "MAR", "03"},
            { "ABR", "04"},
            { "MAY", "05"},
            { "JUN", "06"},
            { "JUL", "07"},
            { "AGO", "08"},
            { "SEP", "09"},
            { "OCT", "10"},
            { "NOV", "11"},
            { "DIC", "12"},
        };

        private string Format(string d)
        {
            // Pads a one-digit day, for example "5" becomes "05". Any length other than 2 gets a
            // zero prefixed.
            if (d.Length != 2) return "0" + d;
            else return d;
        }

        private FuncT ExpDate(string text)
        {
            // "5ENE2025-JUAN-..." gives day "05", month "ENE" and year "2025", which is stored as
            // "20250105" (yyyyMMdd).
            var expDateParse = Regex.Match(text, @"^(?<dd>\d{1,2})(?<mmm>[A-Za-z]{3})(?<yyyy>\d{4})-(?<text>.*)$");
            if (expDateParse.Success)
            {
                var day = Format(expDateParse.Groups["dd"].Value);
                var month = expDateParse.Groups["mmm"].Value;
                var year = expDateParse.Groups["yyyy"].Value;
                // An abbreviation missing from _months throws KeyNotFoundException, and Parse's
                // catch turns that into a null result.
                var monthNumber = _months[month.ToUpper()];

                _fields.Add(AamvaFields.ExpirationDate, year + monthNumber + day);

                var nextLine = expDateParse.Groups["text"].Value;
                return _ => FirstName(nextLine);
            }
            else
                return null;
        }
        
        private FuncT FirstName(string text)
        {
            // The lazy match stops at the first dash. Letters, digits, '_', '+' and '?' are
            // allowed, and at least one is required.
            var fnParse = Regex.Match(text, @"^(?<fn>[\w+\?]+?)-(?<text>.*)$");
            if (fnParse.Success)
            {
                var fn = fnParse.Groups["fn"].Value;

                _fields.Add(AamvaFields.FirstName, fn);

                var nextLine = fnParse.Groups["text"].Value;
                return _ => MiddleName(nextLine);
            }
            else
                return null;
        }
        private FuncT MiddleName(string text)
        {
            var mnParse = Regex.Match(text, @"^(?<mn>[\w\?]*?)-(?<text>.*)$");
            if (mnParse.Success)
            {
                var mn = mnParse.Groups["mn"].Value;
                // The middle name may be empty. Any "null" text in it, in any case, is removed.
                mn = Regex.Replace(mn, "null", "", RegexOptions.IgnoreCase);

                _fields.Add(AamvaFields.MiddleName, mn);

                var nextLine = mnParse.Groups["text"].Value;
                return _ => LastName(nextLine);
            }
            else
                return null;
        }

        private FuncT LastName(string text)
        {
            // The name may itself contain dashes, because the match runs up to a "-CIT-" or
            // "-INM-" marker. "RIVERA-ORTIZ-CIT-..." stores "RIVERA ORTIZ".
            var lnParse = Regex.Match(text, @"^(?<ln>[\w+\-\?]+)-(CIT|INM)-(?<text>.*)$", RegexOptions.IgnoreCase);
            if (lnParse.Success)
            {
                var ln = lnParse.Groups["ln"].Value;
                ln = Regex.Replace(ln, "null", "", RegexOptions.IgnoreCase).Replace("-", " ").Trim();

                _fields.Add(AamvaFields.LastName, ln);

                var nextLine = lnParse.Groups["text"].Value;
                // Discards two dash-delimited fields before reading gender.
                return _ => SkipField(nextLine, l => SkipField(l, Gender));
            }
            else
                return null;
        }

        private FuncT SkipField(string text, FuncT next)
        {
            // Drops everything up to the first dash without storing it.
            var skipUtil = Regex.Match(text, @"^(?<f>.*?)-(?<text>.*)$");
            if (skipUtil.Success)
            {
                var nextLine = skipUtil.Groups["text"].Value;
                return _ => next(nextLine);
            }
            else
                return null;
        }

        private FuncT Gender(string text)
        {
            var valParse = Regex.Match(text, @"^(?<g>[MF]{1})-(?<text>.*)$");
            if (valParse.Success)
            {
                var g = valParse.Groups["g"].Value;
                _fields.Add(AamvaFields.Gender, g);

                var nextLine = valParse.Groups["text"].Value;
                return _ => End(nextLine);
            }
            else
                return null;
        }

        private FuncT End(string text)
        {
            // Records the country without consuming any text, and returns null to end the chain.
            _fields.Add(AamvaFields.Country, "Puerto Rico");
            return null;
        }

        public ParserResult Parse(string normalizedText, string scannedText)
        {
            try
            {
                // Only scannedText is parsed, and normalizedText is unused. A step whose regex
                // fails returns null, which ends the loop quietly, so the fields gathered up to
                // that point are still returned.
                FuncT f = LicenseNumber;
                while (f != null) f = f(scannedText);

                var scanned = new IdentityCardPresenter(_fields);
                return new ParserResult(scanned, _fields.Keys, new List<string>());

            }
            catch (Exception)
            {
                return null;
            }
        }

    }
}
