/*
 * Reads stripe text that holds only tracks 1 and 3. Parse removes newlines, uses one pattern to
 * split the text into track 1 (after the leading '%') and track 3 (from ';' to the end), then
 * checks track 1. It runs field readers that write to _fields or record failures: license number
 * and gender come from a fixed block of track 3 after a marker, postal code from track 3, and
 * jurisdiction from the start of track 1; the remaining fields use inherited readers. Track 2
 * stays unset, and no match, a failed check or any exception returns null.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
    [MagneticStripeParser("AAMVA DL/ID 2000", Priority = 1, Guid = "{A135477F-75A7-48DC-A9F1-82843CF97FC6}")]
    internal sealed class AamvaStripe017_2T : AamvaStipeBase, IParser
    {
        public ParserResult Parse(string normalizedText, string scannedText)
        {
            Init();
            try
            {
                normalizedText = normalizedText.Replace("\n", "");
                // The greedy track 1 group extends to the last '?' that is directly followed by
                // ';', so any earlier '?' stays inside track 1.
                var match = Regex.Match(normalizedText, @"^%(?<track1>.+)\?(?<track3>;.+)$", RegexOptions.Compiled);
                if (match.Success)
                {
                    _track1 = match.Groups["track1"].Value;
                    _track3 = match.Groups["track3"].Value;
                }
                else
                    return null;

                if(!ValidateFormat(new [] { _track1, null, _track3 }))
                {
                    return null;
                }

                ParseLicenseNumber();
                ParseName();
                ParseGender();
                ParseAddress();
                ParseJurisdictionCode();
                ParseCity();
                ParsePostalCode();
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

        protected bool ValidateFormat(string[] tracks)
        {
            // Track 1 has already lost its '%', so it must start with two letters.
            var match = Regex.Match(tracks[0], @"^[A-Za-z]{2}");
            if (!match.Success)
            {
                return false;
            }

            match = Regex.Match(tracks[0], @"^%B\d");
            if (match.Success)
            {
                return false;
            }
            return true;
        }

        protected override void ParseLicenseNumber()
        {
            // The greedy ".*" picks the last '+', '%' or '#' that still has at least 14 characters
            // after it; fixed is the text after that marker and the following 13 characters.
            var match = Regex.Match(_track3, @"^.*[+%#].{13}(?<fixed>.+)$");
            if (match.Success)
            {
                var fixedVal = match.Groups["fixed"].Value;
                // _offset shifts the start for parsers that set it; fewer than twelve characters
                // left counts as failed.
                var startPos = 41 + _offset;
                // With _offset 0 the number is fixed[41..52], so fixed must be at least 53
                // characters long.
                if (fixedVal.Length >= startPos + 12)
                {
                    var val = fixedVal.Substring(startPos, 12);
                    if (!String.IsNullOrEmpty(val))
                    {
                        _fields.Add(AamvaFields.LicenseNumber, val);
                        return;
                    }
                }
            }
            AddFailed(AamvaFields.LicenseNumber);
        }

        protected override void ParsePostalCode()
        {
            // Takes the first '%' followed by any two characters and five to nine digits. Nine
            // digits get a hyphen after the fifth, so "123456789" becomes "12345-6789".
            var match = Regex.Match(_track3, @"%.{2}(?<postalcode>\d{5,9})");
            if (match.Success)
            {
                var val = match.Groups["postalcode"].Value.Trim();
                if (!String.IsNullOrEmpty(val))
                {
                    if (val.Length == 9)
                    {
                        val = val.Insert(5, "-");
                    }
                    _fields.Add(AamvaFields.MailingPostalCode, val);
                    return;
                }
            }
            AddFailed(AamvaFields.MailingPostalCode);
        }

        protected override void ParseGender()
        {
            var match = Regex.Match(_track3, @"^.*[+%#].{13}(?<fixed>.+)$");
            if (match.Success)
            {
                var fixedVal = match.Groups["fixed"].Value;

                // Gender is fixed[16], found by the same marker search as the license number; a
                // blank character is recorded as failed.
                if (fixedVal.Length > 16)
                {
                    var val = fixedVal.Substring(16, 1).Trim();
                    if (!String.IsNullOrEmpty(val))
                    {
                        _fields.Add(AamvaFields.Gender, val);
                        return;
                    }
                }
            }
            AddFailed(AamvaFields.Gender);
        }

        protected override void ParseJurisdictionCode()
        {
            // Because Parse stripped the '%', the code is simply the first two word characters of
            // track 1.
            var match = Regex.Match(_track1, @"^(\w{2})");
            if (match.Success)
            {
                var val = match.Groups[1].Value.Trim();
                if (!String.IsNullOrEmpty(val))
                {
                    _fields.Add(AamvaFields.MailingJurisdictionCode, val);
                    return;
                }
            }
            AddFailed(AamvaFields.MailingJurisdictionCode);
        }
    }
}
