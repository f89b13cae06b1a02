/*
 * Parses a three-track AAMVA stripe whose third track starts with '%'. It splits the normalized
 * text at '?' separators, repairs track 2, checks the layout, and calls seventeen base readers
 * before building a result. Any exception, such as a duplicate key or an index past a short track,
 * returns null.
 */
using System;
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
    [MagneticStripeParser("AAMVA DL/ID 2000 AR",
        Priority = 2,
        Guid = "{63D25EC2-A3E7-41FE-BACA-809FC2FF36C9}")]
    internal sealed class AamvaStripe0110_3T : AamvaStipeBase, IParser
    {
        public ParserResult Parse(string normalizedText, string scannedText)
        {
            Init();
            try
            {
                var m = Regex.Match(normalizedText, @"^(%.+)\?(;.+)\?(%.+)$", RegexOptions.Compiled);
                if (m.Success)
                {
                    _track1 = m.Groups[1].Value;
                    // Group 2 begins with ';'. Substring(2) drops it and the character after it,
                    // then ';' is put back, so ";X636..." becomes ";636...".
                    _track2 = ';' + m.Groups[2].Value.Substring(2);
                    _track3 = m.Groups[3].Value;
                }
                else
                {
                    return null;
                }

                if (!ValidateFormat(new[] { _track1, _track2, _track3 }))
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
            catch (Exception ex)
            {
                // Passes the current indent, so the level stays as it is.
                Error(System.Diagnostics.Debug.IndentLevel, ex);
                return null;
            }
        }

        /// <summary>
        /// Runs the same checks as the base version, minus its up-front count and length guards. A
        /// track 2 shorter than four characters therefore throws, and Parse's catch returns null.
        /// </summary>
        protected override bool ValidateFormat(string[] tracks)
        {
            if (tracks[1][0] != ';')
            {
                return false;
            }

            if (tracks[1][1] != '6')
            {
                return false;
            }

            if (tracks[1].Substring(1, 3) != "636")
            {
                return false;
            }

            if (tracks.Length < 3)
            {
                return false;
            }

            var m = Regex.Match(tracks[0], @"^%[A-Za-z]{2}");
            if (!m.Success)
            {
                return false;
            }

            m = Regex.Match(tracks[0], @"^%B\d");
            if (m.Success)
            {
                return false;
            }

            return true;
        }
    }
}
