/*
 * Parses a single track 2 string. Parse stores the whole input as track 2 and rejects it unless
 * its second character is '6'. It then reads the license number with the override here, and birth
 * date, IIN and expiry with inherited readers. It returns CreateResult, or null on any exception.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
    [MagneticStripeParser("AAMVA DL/ID 2000", Priority = 3, Guid = "{8838BE87-228A-40C3-A537-47F78549E794}")]
    internal sealed class AamvaStripe020_1T : AamvaStipeBase, IParser
    {
        public ParserResult Parse(string normalizedText, string scannedText)
        {
            Init();
            try
            {
                _track2 = normalizedText;
                if(!ValidateFormat(new [] { null, _track2, null }))
                {
                    return null;
                }

                ParseLicenseNumber();
                ParseBirthdate();
                ParseIIN();
                ParseExpirationDate();
                return CreateResult();                
            }
            catch (Exception exc)
            {
                Error(Debug.IndentLevel, exc);
                return null;
            }
        }

        protected override bool ValidateFormat(string[] tracks)
        {
            // Input shorter than two characters throws here, and Parse returns null.
            if (tracks[1][1] != '6')
            {
                return false;
            }
            return true;
        }

        protected override void ParseLicenseNumber()
        {
            // Expects ';', six digits, 1 to 13 digits, '=', 12 arbitrary characters, '=', optional
            // digits and a closing '='.
            var match = Regex.Match(_track2, @"^;\d{6}(\d{1,13})=.{12}=(\d*)=");
            if (match.Success)
            {
                // The overflow digits (group 2) follow the main digits, so "1234" and "56" give
                // "123456".
                var val = (match.Groups[1].Value + match.Groups[2].Value).Trim();

                if (!String.IsNullOrEmpty(val))
                {
                    _fields.Add(AamvaFields.LicenseNumber, val);
                    return;
                }
            }
            AddFailed(AamvaFields.LicenseNumber);
        }
    }
}
