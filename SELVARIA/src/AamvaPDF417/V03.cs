/*
 * Parses AAMVA DL/ID 2005 PDF417 text, taken from normalizedText into source. Parse resets the
 * shared dictionaries and then runs four steps in order. ParseHeader reads the separators, IIN,
 * version and entry count from fixed header positions. CreateDictionary comes next. ParseFields
 * then runs twice, looking up each code of a map in found_bar_codes: first the mandatory map,
 * where a missing code is recorded in _failed, then the optional map. The collected _fields are
 * wrapped in an IdentityCardPresenter inside the ParserResult, and any exception makes Parse
 * return null instead.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using SELVARIA.Properties;

#endregion

namespace SELVARIA.AamvaPDF417
{
    [AamvaPDF417Parser("AAMVA DL/ID 2005", Priority = 1, Guid = "{9AA37419-E3E2-478e-81F6-C326313306ED}")]
    internal sealed class V03 : AamvaBase, IParser
    {
        #region Definitions

        private int jurisdiction_version_number;

        /// <summary>
        /// Both maps are built per instance from resource text by DataElementMap, so a resource
        /// line that DataElementMap cannot split makes construction throw.
        /// </summary>
        private readonly Dictionary<string, string> mandatory =
            DataElementMap(Resources.Aamva2D03MandatoryElements);

        private readonly Dictionary<string, string> optional =
            DataElementMap(Resources.Aamva2D03OptionalElements);


        /// <param name="list">string contains format "code    name"</param>
        /// <returns> codes and names</returns>
        private static Dictionary<string, string> DataElementMap(string list)
        {
            var result = new Dictionary<string, string>();

            string[] lines = list.Split('\n');

            foreach (string line in lines)
            {
                if (!string.IsNullOrEmpty(line))
                {
                    // A line is split at tabs: the text before the first tab is the code and the
                    // next piece is the name, so "ABC\tFull Name" maps ABC to Full Name. A line
                    // with no tab throws IndexOutOfRangeException, and a repeated code makes Add
                    // throw.
                    string[] pairs = line.Split('\t');
                    result.Add(pairs[0], pairs[1]);
                }
            }
            return result;
        }

        #endregion

        public ParserResult Parse(string normalizedText, string scannedText)
        {
            // Every call starts with fresh dictionaries, so values from an earlier Parse on the
            // same instance do not carry into this result.
            _fields = new Dictionary<string, string>();
            _failed = new List<string>();
            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();

            _fields.Add("SPEC", "AAMVA DL/ID 2005");

            source = normalizedText;

            // The level is saved so the catch blocks can restore it when an exception skips the
            // matching decrement.
            int indent_level = Debug.IndentLevel;
            try
            {
                Debug.IndentLevel++;
                ParseHeader();
                Debug.IndentLevel--;
                // ParseFields reads found_bar_codes, so this step has to sit between ParseHeader
                // and the two ParseFields calls.
                CreateDictionary();

                Debug.IndentLevel++;
                ParseFields(mandatory, true);
                Debug.IndentLevel--;

                Debug.IndentLevel++;
                ParseFields(optional, false);
                Debug.IndentLevel--;

                IdentityCardPresenter proxy = new IdentityCardPresenter(_fields);

                return new ParserResult(proxy, _fields.Keys, _failed);
            }
            catch (ParserException)
            {
                Debug.IndentLevel = indent_level;
                return null;
            }
            catch (Exception)
            {
                Debug.IndentLevel = indent_level;
                return null;
            }
        }

        public V03():
            base(21,3)
        {
        }

        #region Parsers

        private void ParseHeader()
        {
            // Header layout by index: 0 is '@', 1 to 3 are the three separators, 4 to 8 the file
            // type, 9 to 14 the IIN, 15 to 16 the AAMVA version, 17 to 18 the jurisdiction
            // version, and 19 up to header_length the entry count.
            const int aamva_version_index = 15;
            const int jurisdiction_version_index = 17;
            const int number_of_entries_index = 19;

            if (source[0] != '@')
            {
                throw new ParserException(Resources.ComplianceIndicatorNotFound);
            }

            data_element_separator = source[1];
            record_separator = source[2];
            segment_terminator = source[3];

            file_type = source.Substring(4, 5);

            _fields.Add("IIN", source.Substring(9, 6));

            // The two-digit version must equal aamva_version_number. Non-numeric digits make
            // Convert.ToInt32 throw, which Parse also turns into null.
            if (this.aamva_version_number != Convert.ToInt32(source.Substring(aamva_version_index, (jurisdiction_version_index - aamva_version_index))))
            {
                throw new ParserException(Resources.UnsuitableVersion);
            }

            jurisdiction_version_number =
                Convert.ToInt32(source.Substring(jurisdiction_version_index,
                                                 (number_of_entries_index - jurisdiction_version_index)));

            number_of_entries = Convert.ToInt32(source.Substring(number_of_entries_index, header_length - number_of_entries_index));
        }

        private void ParseFields(Dictionary<string, string> codes, bool mandatory)
        {
            foreach (string code in codes.Keys)
            {
                string val;
                if (found_bar_codes.ContainsKey(code) && found_bar_codes.TryGetValue(code, out val))
                {
                    string name = codes[code];
                    // Add throws when the name is already in _fields, and that ends the whole
                    // parse with null.
                    _fields.Add(name, val);
                }
                else if (mandatory)
                {
                    // Only the mandatory pass records missing codes, by field name; absent
                    // optional codes are skipped silently.
                    _failed.Add(codes[code]);
                }
            }
        }
        #endregion
    }
}
