/*
 * Reads a three-track AAMVA stripe into licence fields. Parse splits the text into tracks with one
 * pattern, checks them with ValidateFormat, then runs the field steps in turn. Each step adds to
 * _fields or records the field with AddFailed, and CreateResult builds the answer from both. Only
 * the class, the format check and the postal code are read in this class; the other steps come
 * from AamvaStipeBase. Any exception is passed to Error and gives null.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
    [MagneticStripeParser("AAMVA DL/ID 2000", Priority = 1, Guid = "{40062604-E4AE-40F2-9496-BAF1AEBFA272}")]
    internal sealed class AamvaStripe015_3T : AamvaStipeBase, IParser
    {
        public AamvaStripe015_3T()
        {
            _offset = 1; 
        }

        public ParserResult Parse(string normalizedText, string scannedText)
        {
            Init();
            try
            {
                // Needs all three tracks in order, starting '%', ';' and '#' and split by '?'.
                var match = Regex.Match(normalizedText, @"^(%.+)\?(;.+)\?(\#.+)$", RegexOptions.Compiled);
                if (match.Success)
                {
                    // Each group keeps its start character, and the ';' check in ValidateFormat
                    // and the '#' patterns below depend on that.
                    _track1 = match.Groups[1].Value; 
                    _track2 = match.Groups[2].Value;
                    _track3 = match.Groups[3].Value; 
                }
                else
                    return null;

                if (!ValidateFormat(new [] { _track1, _track2, _track3 }))
                {
                    return null; 
                }

                ParseLicenseNumber();
                ParseName();
                ParseGender();
                ParseAddress();
                ParseBirthdate();
                ParseJurisdictionCode();
                ParseCity();
                ParsePostalCode();
                ParseIIN();
                ParseExpirationDate();
                ParseEndorsements();
                ParseClass();
                ParseRestrictions();
                ParseHeight();
                ParseWeight();
                ParseEyeColor();
                ParseHairColor();
                
                return CreateResult();                
            }
            catch (Exception exc)
            {
                Error(Debug.IndentLevel, exc);
                return null;
            }
        }

        protected override void ParseClass()
        {
            // The greedy ".*" finds the last '+', '%' or '#', and the fixed part starts 13
            // characters after it.
            var match = Regex.Match(_track3, @"^.*[+%#].{13}(?<fixed>.+)$");
            if (match.Success)
            {
                var fixedVal = match.Groups["fixed"].Value;

                // The class is the two characters after the first one of the fixed part.
                if (fixedVal.Length > 2)
                {
                    // For a fixed part "1C ABC", this gives "C ", which is trimmed to "C".
                    var val = fixedVal.Substring(1, 2).Trim();
                    if (!String.IsNullOrEmpty(val))
                    {
                        _fields.Add(AamvaFields.ClassificationCode, val);
                        return;
                    }
                }
            }
            AddFailed(AamvaFields.ClassificationCode);
        }

        protected override bool ValidateFormat(string[] tracks)
        {
            // Matching ";.+" leaves at least two characters, but a track 2 shorter than four makes
            // Substring throw, and Parse then returns null.
            if (tracks[1][0] != ';') return false;
            if (tracks[1][1] != '6') return false;
            // Unlike the 014 parser, the "%B" and digit start on track 1 is also turned down here.
            if (tracks[1].Substring(1, 3) != "636") return false;

            var match = Regex.Match(tracks[0], @"^%B\d");
            if (match.Success)
            {
                return false;
            }
            return true;
        }

        protected override void ParsePostalCode()
        {
            // The postal code starts four characters into track 3, after '#' and three more
            // characters.
            var match = Regex.Match(_track3, @"^#.{3}(?<postalcode>[\w\s\d]{5,9})");
            if (match.Success)
            {
                var val = match.Groups["postalcode"].Value.Trim();
                if (!String.IsNullOrEmpty(val))
                {
                    // Nine characters are written ZIP+4 style, so "123456789" becomes
                    // "12345-6789"; a five-character code is left as it is.
                    if (val.Length == 9)
                    {
                        val = val.Insert(5, "-");
                    }
                    _fields.Add(AamvaFields.MailingPostalCode, val);
                    return;
                }
            }
            // Reached when the pattern fails or the trimmed value is empty.
            AddFailed(AamvaFields.MailingPostalCode);
        }
    }
}
