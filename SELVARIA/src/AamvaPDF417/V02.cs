/*
 * Parses an AAMVA 2003 PDF417 payload into named identity fields. Parse clears the per-scan
 * dictionaries and then runs four steps in order. ParseHeader reads the fixed-position header into
 * shared fields. CreateDictionary fills found_bar_codes. ParseFields then maps the found element
 * codes to field names, once through the mandatory table and once through the optional table.
 * Missing mandatory codes land in the failed list and missing optional ones are skipped, and any
 * exception makes Parse return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SELVARIA.AamvaPDF417
{
    [AamvaPDF417Parser("AAMVA DL/ID 2003", Priority = 1,
    Guid = "{9789CF01-DAEC-4eba-8D97-FEE4E225D7F3}")]
    sealed class V02 : AamvaBase, IParser
    {
        #region SUBPARSER IMPLEMENTATION
        /// <summary>
        /// Two-digit jurisdiction version read from header offsets 17 and 18.
        /// </summary>
        private int jurisdiction_version_number;

        /// <summary>
        /// Builds a code-to-field-name map from a resource string: each non-empty line is split on
        /// tab, with column one as key and column two as value, so a line "AAA\tName" maps AAA to
        /// Name. A repeated code or a line without a tab throws, and because the instance field
        /// initializers call this, that surfaces when the parser is constructed.
        /// </summary>
        private static Dictionary<string, string> DataElementMap(string list)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            string[] lines = list.Split('\n');
            foreach (var line in lines)
            {
                if (!string.IsNullOrEmpty(line))
                {
                    string[] codes = line.Split('\t');
                    dict.Add(codes[0], codes[1]);
                }
            }
            return dict;
        }

        /// <summary>
        /// The 21 equals the span ParseHeader reads, offsets 0 through 20.
        /// </summary>
        public V02() : base(21, 2)
        {
            ;
        }

        /// <summary>
        /// Every dictionary is recreated at the start, so one instance can parse successive scans
        /// without carrying fields over.
        /// </summary>
        public ParserResult Parse(string normalizedText, string scannedText)
        {
            _fields = new Dictionary<string, string>();
            _failed = new List<string>();
            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();

            // SPEC is added before parsing, so a code table mapping to the name SPEC would make
            // the later Add throw and Parse return null.
            _fields.Add("SPEC", "AAMVA DL/ID 2003");

            // source is the shared input that ParseHeader and CreateDictionary both read by
            // position.
            source = normalizedText;
            int indentLevel = Debug.IndentLevel;
            try
            {
                // The debug indent is raised and lowered around each stage, and it is restored
                // from indentLevel in the catch blocks so a throwing stage leaves no extra
                // indentation.
                ++Debug.IndentLevel;
                ParseHeader();
                --Debug.IndentLevel;

                CreateDictionary();

                ++Debug.IndentLevel;
                ParseFields(mandatory, true);
                --Debug.IndentLevel;

                ++Debug.IndentLevel;
                ParseFields(optional, false);
                --Debug.IndentLevel;

                // Missing mandatory elements do not fail the parse; they travel in _failed
                // alongside the found field names.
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

        void ParseHeader()
        {
            #region Compliance Indicator
            // An empty source throws IndexOutOfRangeException here, which the generic catch in
            // Parse turns into null.
            if (source[0] != '@')
                throw new ParserException(Properties.Resources.ComplianceIndicatorNotFound);
            #endregion

            #region Data Element Separator
            data_element_separator = source[1];
            #endregion

            #region Record Separator
            record_separator = source[2];
            #endregion

            #region Segment Terminator
            segment_terminator = source[3];
            #endregion

            // Header layout is: offsets 4–8 file type, 9–14 IIN, 15–16 AAMVA version, 17–18
            // jurisdiction version, and 19–20 entry count.
            file_type = source.Substring(4, 5);

            _fields.Add("IIN", source.Substring(9, 6));

            var ver = aamva_version_number;
            // Convert.ToInt32 with base 10 throws FormatException on non-digit text, so a
            // malformed version also ends in null.
            if (ver != Convert.ToInt32(source.Substring(15, 2), 10))
                throw new ParserException(Properties.Resources.UnsuitableVersion);

            jurisdiction_version_number = Convert.ToInt32(source.Substring(17, 2), 10);

            number_of_entries = Convert.ToInt32(source.Substring(19, 2), 10);
            // A count of 00 is raised to 1, so the entry count is at least 1.
            if (number_of_entries <= 0)
                number_of_entries = 1;
        }

        /// <summary>
        /// Walks the code table in its own key order and adds each found value under the mapped
        /// field name. A field name that is already present makes Add throw, which ends the whole
        /// parse with null.
        /// </summary>
        void ParseFields(Dictionary<string, string> codes, bool mandatory)
        {
            foreach (string codename in codes.Keys)
            {
                string value;
                // Only codes found in the scan produce a field. Absent mandatory codes go to the
                // failed list.
                if (found_bar_codes.ContainsKey(codename) && found_bar_codes.TryGetValue(codename, out value))
                {
                    string fieldName = codes[codename];
                    _fields.Add(fieldName, value);
                }
                else if (mandatory)
                {
                    _failed.Add(codes[codename]);
                }
            }
        }
        #endregion

        #region ABSTRACTS

        /// <summary>
        /// Both tables are loaded for each instance before the constructor body runs.
        /// </summary>
        private Dictionary<string, string> mandatory = DataElementMap(Properties.Resources.Aamva2D03MandatoryElements);
        private Dictionary<string, string> optional = DataElementMap(Properties.Resources.Aamva2D03OptionalElements);
        #endregion
    }
}
