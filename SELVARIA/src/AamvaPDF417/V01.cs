/*
 * Parses the AAMVA 2000 layout of a PDF417 driver licence or ID text into named card fields. Parse
 * clears the per-call state, and ParseHeader checks the header and records its separators and
 * entry count. The base CreateDictionary then uses those to fill found_bar_codes with tag-to-value
 * pairs. ParseFields copies the tags listed in the resource maps into _fields under their field
 * names. Any exception along the way makes Parse return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SELVARIA.AamvaPDF417
{
    /// <summary>
    /// Parser for the AAMVA 2000 barcode layout. The header is 19 characters and the version must
    /// be 1.
    /// </summary>
    [AamvaPDF417Parser("AAMVA DL/ID 2000", Priority = 1,
    Guid = "{18F65553-5CC7-4fc0-A3F1-EEAD2FB9690A}")]
    sealed class V01 : AamvaBase, IParser
    {
        #region SUBPARSER IMPLEMENTATION

        /// <summary>
        /// Unlike the 2003 maps, the key here is the second column and the value is the first.
        /// </summary>
        private static Dictionary<string, string> DataElementMap(string list)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Splitting only on '\n' leaves any '\r' of CRLF text at the end of the second column,
            // which here is the key.
            string[] lines = list.Split('\n');
            foreach (var line in lines)
            {
                if (!string.IsNullOrEmpty(line))
                {
                    string[] codes = line.Split('\t');
                    // These maps are built when each instance is created, so a duplicate code or a
                    // line with no tab throws from the constructor rather than from Parse.
                    dict.Add(codes[1], codes[0]);
                }
            }
            return dict;
        }

        public ParserResult Parse(string normalizedText, string scannedText)
        {
            // All collections are recreated on each call, so nothing from an earlier parse carries
            // into this one.
            _fields = new Dictionary<string, string>();
            _failed = new List<string>();
            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();

            _fields.Add("SPEC", "AAMVA DL/ID 2000");

            // ParseHeader and the base CreateDictionary both read this shared field.
            source = normalizedText;
            // The level is saved so that a throw between an increment and its decrement does not
            // leave the Debug indentation changed.
            int indentLevel = Debug.IndentLevel;
            try
            {
                ++Debug.IndentLevel;
                ParseHeader();
                --Debug.IndentLevel;

                // This needs header_length, number_of_entries and both separators, so it must run
                // after ParseHeader.
                CreateDictionary();

                ++Debug.IndentLevel;
                ParseFields(mandatory, true);
                --Debug.IndentLevel;

                ++Debug.IndentLevel;
                // Optional fields are copied after mandatory ones. A field name that appears in
                // both maps makes the second Add throw, so Parse returns null.
                ParseFields(optional, false);
                --Debug.IndentLevel;

                // The key list passed here is the key collection of _fields itself. It includes
                // SPEC, IIN and DTYPE along with the mapped fields.
                return new ParserResult(new IdentityCardPresenter(_fields), _fields.Keys, _failed);
            }
            catch (ParserException ex)
            {
                Debug.IndentLevel = indentLevel;
                return null;
            }
            catch (Exception ex)
            {
                Debug.IndentLevel = indentLevel;
                return null;
            }
        }

        /// <summary>
        /// Moves the first four characters to the end, so "19801231" becomes "12311980". A value
        /// shorter than 4 characters throws.
        /// </summary>
        void ConvertDates()
        {
            string[] dates = new string[] { "ExpirationDate", "Birthdate", "IssueDate" };
            foreach (var item in dates)
            {
                string value;
                if(_fields.TryGetValue(item, out value))
                {
                    value = value + value.Substring(0, 4);
                    value = value.Remove(0, 4);
                    _fields[item] = value;
                }
            }
        }

        void ParseHeader()
        {
            #region Compliance Indicator
            // An empty text throws IndexOutOfRange here, and the general catch turns that into a
            // null result.
            if (source[0] != '@')
                throw new ParserException(Properties.Resources.ComplianceIndicatorNotFound);
            #endregion

            #region Data Element Separator
            data_element_separator = source[1];
            #endregion

            #region Record Separator
            record_separator = source[2];

            // Only 0x1E, 0x1C or '6' are accepted as the record separator. Anything else throws.
            if (record_separator != 0x1e && record_separator != 0x1c && record_separator != '6')
                throw new ParserException(Properties.Resources.RecordSeparatorNotFound);
            #endregion

            #region Segment Terminator
            segment_terminator = source[3];
            #endregion

            file_type = source.Substring(4, 5);
            // The file type must be exactly "ANSI ", including the trailing space.
            if (file_type != "ANSI ")
                throw new ParserException("Not ANSI");

            // The six characters at 9..14 are stored as IIN without any digit check.
            _fields.Add("IIN", source.Substring(9, 6));

            // The version at 15-16 must equal the version given to the base. The entry count then
            // follows at 17-18.
            if (aamva_version_number != Convert.ToInt32(source.Substring(15, 2), 10))
                throw new ParserException(Properties.Resources.UnsuitableVersion);

            number_of_entries = Convert.ToInt32(source.Substring(17, 2), 10);
        }

        void ParseFields(Dictionary<string, string> codes, bool mandatory)
        {
            foreach (string codename in codes.Keys)
            {
                string value;
                // A tag found in the barcode but absent from both maps is ignored.
                if (found_bar_codes.ContainsKey(codename) && found_bar_codes.TryGetValue(codename, out value))
                {
                    string fieldName = codes[codename];
                    _fields.Add(fieldName, value);
                }
                else if (mandatory)
                {
                    // A missing mandatory tag does not stop the parse. Its field name is only
                    // listed in the failed collection of the result.
                    _failed.Add(codes[codename]);
                }
            }
        }
        #endregion

        #region ABSTRACTS

        private Dictionary<string, string> mandatory = DataElementMap(Properties.Resources.Aamva2D01MandatoryElements);
        private Dictionary<string, string> optional = DataElementMap(Properties.Resources.Aamva2D01OptionalElements);
        #endregion

        public V01()
            : base(19, 1)
        {
        }
    }
}
