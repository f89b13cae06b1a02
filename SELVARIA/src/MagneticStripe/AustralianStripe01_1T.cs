/*
 * Parses a single-track Australian driving licence stripe, using the whole normalized text as
 * track 1. The track must start with '%' and a digit. The name and licence number are read from a
 * '^'-delimited segment, then Country is set to Australia. A field that cannot be read goes into
 * the failed list, and any exception returns null.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
    [MagneticStripeParser("Australian DL",
        Priority = 1,
        Guid = "{3A00C27C-D864-4E57-B484-1F9CFA472619}")]
    internal sealed class AustralianStripe01_1T : IParser
    {
        #region Private part

        #region Log messages

        private static void Error(int indent, Exception ex)
        {
            System.Diagnostics.Debug.IndentLevel = indent;
        }
        #endregion

        private void Init()
        {
            _fields = new Dictionary<string, string>();
            _failed = new List<string>();
        }

        private string _track1 = string.Empty;
        private List<string> _failed;
        private Dictionary<string, string> _fields;
        private int _offset;

        private void AddFailed(string field)
        {
            if (_failed != null)
            {
                _failed.Add(field);
            }
        }

        /// <summary>
        /// An empty string or a lone "%" throws IndexOutOfRangeException here, which Parse turns
        /// into null.
        /// </summary>
        private bool ValidateFormat(string track)
        {
            if (track[0] != '%')
            {
                return false;
            }

            if (!char.IsDigit(track[1]))
            {
                return false;
            }

            return true;
        }

        private void ParseName()
        {
            // Both readers share this pattern: a name of up to 30 characters, then a licence
            // number of up to ten digits or spaces, each closed by '^'. For "%3SYDNEY^SMITH
            // JOHN^1234567^" the name is "SMITH JOHN" and the licence "1234567".
            var m = Regex.Match(_track1, @"\^(?<name>[-a-zA-Z0-9,\$\s'\.\\/]{1,30})\^(?<lic>[\d\s]{1,10})\^");
            if (m.Success)
            {
                string name = m.Groups["name"].Value.Trim();
                if (!string.IsNullOrEmpty(name))
                {
                    _fields.Add(AamvaFields.Name, name);
                    return;
                }
            }

            AddFailed(AamvaFields.Name);
        }
        private void ParseLicenseNumber()
        {
            var m = Regex.Match(_track1, @"\^(?<name>[-a-zA-Z0-9,\$\s'\.\\/]{1,30})\^(?<lic>[\d\s]{1,10})\^");
            if (m.Success)
            {
                // Because of the trim, a number made only of spaces counts as missing.
                string code = m.Groups["lic"].Value.Trim();
                if (!string.IsNullOrEmpty(code))
                {
                    _fields.Add(AamvaFields.LicenseNumber, code);
                    return;
                }
            }

            AddFailed(AamvaFields.LicenseNumber);
        }

        private ParserResult CreateResult()
        {
            var presenter = new IdentityCardPresenter(_fields);
            var parsed = new List<string>(_fields.Keys).ToArray();
            var failed = _failed.ToArray();

            return new ParserResult(presenter, parsed, failed);
        }
        #endregion

        #region IParser Members

        public ParserResult Parse(string normalizedText, string scannedText)
        {
            // Fresh collections for each call keep fields from the previous card out of this
            // result.
            Init();
            try
            {
                _track1 = normalizedText;
                if (!ValidateFormat(_track1))
                {
                    return null;
                }

                ParseLicenseNumber();
                ParseName();
                // Country is added whatever the two readers found, so a card with no readable name
                // or number still yields a result with this one field.
                AddCountry();

                return CreateResult();
            }
            catch (Exception ex)
            {
                Error(System.Diagnostics.Debug.IndentLevel, ex);
                return null;
            }
        }
        #endregion

        private void AddCountry()
        {
            _fields.Add(AamvaFields.Country, "Australia");
        }
    }
}
