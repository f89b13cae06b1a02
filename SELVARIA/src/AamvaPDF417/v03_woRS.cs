/*
 * Parses the text of an AAMVA PDF417 barcode that starts with a 20-character header. ParseHeader
 * checks the '@' indicator and reads the separators, IIN, version and entry count.
 * CreateDictionary finds the first DL or ID subfile and splits it into elements keyed by a
 * three-letter code. ParseFields then maps those codes to tag names from two resource tables.
 * Parse resets _fields, _failed, fields_desc and found_bar_codes on every call and runs these
 * steps in order, because each step reads what the previous one stored; any exception makes it
 * return null.
 */
using System;
using System.Collections.Generic;

namespace SELVARIA.AamvaPDF417
{
    [AamvaPDF417Parser("AAMVA DL/ID 2005", Priority = 1, Guid = "{68AF4F18-CF9A-435b-B480-1A9151B2A350}")]
    internal sealed class V03_woRS : AamvaBase, IParser
    {
        /// <summary>
        /// Code-to-tag tables built once per instance from resource text. Codes in the mandatory
        /// table that the barcode lacks are reported as failed; codes in the optional table that it
        /// lacks are ignored.
        /// </summary>
        private Dictionary<string, string> mandatory = DataElementMap(Properties.Resources.Aamva2D03MandatoryElements);
        private Dictionary<string, string> optional = DataElementMap(Properties.Resources.Aamva2D03OptionalElements);
        private int jurisdiction_version_number;

        public V03_woRS() : base(20, 3)
        {
        }

        /// <summary>
        /// Reads fixed positions: 0 '@', 1 element separator, 2 segment terminator, 3-7 file type,
        /// 8-13 IIN, 14-15 AAMVA version, 16-17 jurisdiction version, 18-19 entry count. Non-digit
        /// text in a numeric slot makes Convert.ToInt32 throw, and Parse turns that into null.
        /// </summary>
        private void ParseHeader()
        {
            if (source[0] != '@')
            {
                throw new ParserException(Properties.Resources.ComplianceIndicatorNotFound);
            }
            data_element_separator = source[1];

            segment_terminator = source[2];

            file_type = source.Substring(3, 5);

            _fields.Add("IIN", source.Substring(8, 6));

            // Rejects any header whose two-digit version differs from aamva_version_number.
            if (aamva_version_number != Convert.ToInt32(source.Substring(14, 2)))
            {
                throw new ParserException(Properties.Resources.UnsuitableVersion);
            }
            jurisdiction_version_number = Convert.ToInt32(source.Substring(16, 2));

            number_of_entries = Convert.ToInt32(source.Substring(18, 2));
        }

        /// <summary>
        /// Each subfile designator is 10 characters: a two-letter type, a four-digit 1-based offset
        /// and a four-digit length. For example, "DL00410278" read at header_length gives DTYPE DL,
        /// start index 40 and length 278.
        /// </summary>
        protected override void CreateDictionary()
        {
            int offset = header_length;
            int idx = 0;
            while (idx < number_of_entries)
            {
                string sample = source.Substring(offset, 2);
                if (sample == "DL" || sample == "ID")
                {
                    _fields["DTYPE"] = sample;
                    break;
                }
                idx++;
                offset += 10;
            }

            int sds_start = Convert.ToInt32(source.Substring(offset + 2, 4)) - 1;

            int sds_length = Convert.ToInt32(source.Substring(offset + 6, 4));

            // A declared length that runs past the end of the text is cut back, so Substring does
            // not throw.
            if (sds_start + sds_length > source.Length)
            {
                sds_length = source.Length - sds_start;
            }

            string subfile_dl = source.Substring(sds_start, sds_length);
            // The subfile's own type prefix is dropped so that the first element code lines up;
            // only a "DL" prefix is removed.
            if (subfile_dl.StartsWith("DL"))
            {
                subfile_dl = subfile_dl.Substring(2);
            }
            // Both separators split the data. With '\n' as separator, "DAQ123\nDCSDOE" yields
            // DAQ→123 and DCS→DOE. Pieces shorter than three characters are skipped, and a
            // repeated code keeps its last value.
            string[] data_elements = subfile_dl.Split(data_element_separator, segment_terminator);
            foreach (string data_element in data_elements)
            {
                if (String.IsNullOrEmpty(data_element))
                {
                    continue;
                }
                if (data_element.Length < 3)
                {
                    continue;
                }
                var id = data_element.Substring(0, 3);
                var value = data_element.Substring(3, data_element.Length - 3).Trim();

                found_bar_codes[id] = value;
            }
        }

        /// <summary>
        /// Builds a code→tag map from tab-separated lines, one entry per non-empty line. A line
        /// without a tab, or a duplicate code, throws while the field initialisers run.
        /// </summary>
        private static Dictionary<string, string> DataElementMap(string list)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            var lines = list.Split('\n');
            foreach (var line in lines)
            {
                if (!String.IsNullOrEmpty(line))
                {
                    var fields = line.Split('\t');
                    values.Add(fields[0], fields[1]);
                }
            }
            return values;
        }

        #region Implementation of IParser

        public ParserResult Parse(string normalizedText, string scannedText)
        {
            _fields = new Dictionary<string, string>();
            _failed = new List<string>();

            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();

            _fields.Add("SPEC", "AAMVA DL/ID 2005");

            source = normalizedText;

            // The debug indent level is saved so it can be restored if a step throws between an
            // increment and its matching decrement.
            var td = System.Diagnostics.Debug.IndentLevel;
            try
            {
                System.Diagnostics.Debug.IndentLevel++;
                ParseHeader();
                System.Diagnostics.Debug.IndentLevel--;

                CreateDictionary();

                System.Diagnostics.Debug.IndentLevel++;
                ParseFields(mandatory, true);
                System.Diagnostics.Debug.IndentLevel--;

                System.Diagnostics.Debug.IndentLevel++;
                ParseFields(optional, false);
                System.Diagnostics.Debug.IndentLevel--;

                var presenter = new IdentityCardPresenter(_fields);

                // The result lists the keys that were filled and the mandatory tags that were
                // missing.
                return new ParserResult(presenter, _fields.Keys, _failed);
            }
            catch (ParserException)
            {
                System.Diagnostics.Debug.IndentLevel = td;
                return null;
            }
            catch (Exception)
            {
                System.Diagnostics.Debug.IndentLevel = td;
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Looks up each table code among the parsed elements and stores the value under the
        /// table's tag name. _fields.Add throws if that tag is already present, for example when
        /// two codes map to one tag, and Parse then returns null. Missing codes are recorded only
        /// when mandatory is true.
        /// </summary>
        private void ParseFields(Dictionary<string, string> codes, bool mandatory)
        {
            foreach(var key in codes.Keys)
            {
                string value;
                if (found_bar_codes.ContainsKey(key) && found_bar_codes.TryGetValue(key, out value))
                {
                    var tag = codes[key];
                    _fields.Add(tag, value);
                }
                else if (mandatory)
                {
                    _failed.Add(codes[key]);
                }
            }

        }
    }
}
