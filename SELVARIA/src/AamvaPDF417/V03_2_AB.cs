/*
 * Parses an AAMVA 2005 PDF417 payload; the attribute tags it with country code CAN and JC AB.
 * Parse runs the same sequence as the 2003 parser: reset state, read the header, build
 * found_bar_codes, then map codes through the mandatory and optional tables. The header here has a
 * four-character file type, so every later header field sits one position earlier than in the 2003
 * layout. CreateDictionary is overridden: it records the first DL or ID subfile type as DTYPE and
 * stores each three-character element code with its trimmed value. Any exception makes Parse
 * return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SELVARIA.AamvaPDF417
{
    [AamvaPDF417Parser("AAMVA DL/ID 2005", Priority = 1,
    Guid = "{DDDEDF56-48CD-4A1E-A8DA-22E0B5CE34D1}",CountryCode = "CAN", JC = "AB")]
    sealed class V03_2_AB : AamvaBase, IParser
    {
        #region SUBPARSER IMPLEMENTATION
        /// <summary>
        /// Two-digit jurisdiction version read from header offsets 16 and 17.
        /// </summary>
        private int jurisdiction_version_number;

        /// <summary>
        /// Each non-empty line becomes one entry, tab-separated code then field name; a duplicate
        /// code or a line without a tab throws during construction.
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
        /// The 20 matches the header span ParseHeader reads, offsets 0 through 19.
        /// </summary>
        public V03_2_AB()
            : base(20, 3)
        {
        }

        public ParserResult Parse(string normalizedText, string scannedText)
        {
            // All per-scan dictionaries are recreated, so state from an earlier scan is never
            // reused.
            _fields = new Dictionary<string, string>();
            _failed = new List<string>();
            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();

            _fields.Add("SPEC", "AAMVA DL/ID 2005");

            source = normalizedText;
            // The indent level is saved so the catch blocks can restore it if a stage throws
            // between an increment and its decrement.
            int indentLevel = Debug.IndentLevel;
            try
            {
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

                // Mandatory elements that were not found are returned in _failed rather than
                // failing the parse.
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
        /// Position 0 is not checked here; parsing starts with the separators at offsets 1–3.
        /// </summary>
        void ParseHeader()
        {
            #region Data Element Separator
            data_element_separator = source[1];
            #endregion

            #region Record Separator
            record_separator = source[2];
            #endregion

            #region Segment Terminator
            segment_terminator = source[3];
            #endregion

            // Offsets 4–7 hold the file type, 8–13 the IIN, 14–15 the version, 16–17 the
            // jurisdiction version, and 18–19 the entry count.
            file_type = source.Substring(4, 4);

            _fields.Add("IIN", source.Substring(8, 6));

            var ver = aamva_version_number;
            // Non-digit text makes Convert.ToInt32 throw, and Parse then returns null.
            if (ver != Convert.ToInt32(source.Substring(14, 2), 10))
                throw new ParserException(Properties.Resources.UnsuitableVersion);

            jurisdiction_version_number = Convert.ToInt32(source.Substring(16, 2), 10);

            number_of_entries = Convert.ToInt32(source.Substring(18, 2), 10);
            // A zero or negative count becomes 1, so the subfile loop below checks at least one
            // entry.
            if (number_of_entries <= 0)
                number_of_entries = 1;
        }

        protected override void CreateDictionary()
        {
            // Subfile designator entries are read 10 characters apart, starting at header_length;
            // with header_length 20 and two entries, the type is checked at offsets 20–21 and then
            // 30–31.
            int pos = header_length;
            for (int i = 0; i < number_of_entries; i++)
            {
                // A source shorter than pos + 2 throws here, which Parse turns into null.
                var subfile = source.Substring(pos, 2);

                if (subfile == "DL" || subfile == "ID")
                {
                    // The indexer is used rather than Add, and the loop stops at the first DL or
                    // ID entry.
                    _fields["DTYPE"] = subfile;
                    break;
                }

                pos += 10;
            }

            // Element data is taken from the fixed offset 26 regardless of where the loop above
            // found the subfile.
            int start = 26;
            int chars = source.Length - start;
            var data = source.Substring(start, chars);
            if (data.StartsWith("DL") || data.StartsWith("ID")) data = data.Substring(2);
            // A leading DL or ID is dropped and then a single leading L, so "DLDAQ…" becomes
            // "DAQ…".
            if (data.StartsWith("L")) data = data.Substring(1);

            // Only the element separator and the segment terminator split the data; the record
            // separator stays inside segments.
            string[] segments = data.Split(new[] { data_element_separator, segment_terminator });
            foreach (string segment in segments)
            {
                // Segments shorter than three characters cannot hold a code and are skipped; for
                // example "DAQ123 " yields code DAQ with value "123".
                if (!String.IsNullOrEmpty(segment) && segment.Length >= 3)
                {
                    string code = segment.Substring(0, 3);
                    string value = segment.Substring(3, segment.Length - 3).Trim(new[] { ' ', '\t', '\r', '\n' });

                    // When a code repeats, the later value replaces the earlier one.
                    if (found_bar_codes.ContainsKey(code))
                        found_bar_codes[code] = value;
                    else found_bar_codes.Add(code, value);
                }
            }
        }

        /// <summary>
        /// Adds one field per table code found in found_bar_codes and records missing mandatory
        /// codes as failed; a duplicate field name throws and ends the parse with null.
        /// </summary>
        void ParseFields(Dictionary<string, string> codes, bool mandatory)
        {
            foreach (string codename in codes.Keys)
            {
                string value;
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
        /// These are the same 2D03 resource tables the 2003 parser loads.
        /// </summary>
        private Dictionary<string, string> mandatory = DataElementMap(Properties.Resources.Aamva2D03MandatoryElements);
        private Dictionary<string, string> optional = DataElementMap(Properties.Resources.Aamva2D03OptionalElements);
        #endregion
    }
}
