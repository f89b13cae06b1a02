/*
 * Parses AAMVA DL/ID 2005 PDF417 text read from the raw scannedText, splitting the data elements
 * itself. ParseHeader reads the fixed header and raises a zero or negative entry count to 1.
 * CreateDictionary then records the first DL or ID subfile code as DTYPE, skips the subfile
 * directory and splits the remaining text into three-character codes and values in
 * found_bar_codes. ParseFields maps those codes to field names through the mandatory and optional
 * resource maps. Any exception makes Parse return null.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using SELVARIA.Properties;

#endregion

namespace SELVARIA.AamvaPDF417
{
    [AamvaPDF417Parser("AAMVA DL/ID 2005", Priority = 1, Guid = "{AEA4F8EB-F4D8-412C-9366-77A7205A6CD9}")]
    internal sealed class V03_1_AB : AamvaBase, IParser
    {
        #region Definitions

        private int jurisdiction_version_number;

        private readonly Dictionary<string, string> mandatory =
            DataElementMap(Resources.Aamva2D03MandatoryElements);

        private readonly Dictionary<string, string> optional =
            DataElementMap(Resources.Aamva2D03OptionalElements);
        #endregion

        
        protected override void CreateDictionary()
        {
            // Data starts after the header and its subfile entries of 10, plus one character:
            // byte 32 for one entry.
            int offset = header_length + 10 * number_of_entries + 1;

            // Each directory entry is 10 characters and starts with its two-character subfile
            // type, so with two entries the codes are read at header_length and header_length +
            // 10. The scan stops at the first DL or ID, and if neither appears DTYPE stays unset.
            int subfileHeaderOffset = header_length;
            for (int i = 0; i < number_of_entries; ++i)
            {
                string subfileCode = source.Substring(subfileHeaderOffset, 2); //subfile codes for identity are DL or ID
                if (subfileCode == "DL" || subfileCode == "ID")
                {
                    _fields["DTYPE"] = subfileCode;
                    break;
                }

                subfileHeaderOffset += 10; //+10 per subfile
            }

            int begin = offset;
            int end = source.Length - begin; // Length - begin = end
            
            // The second argument is a count, so this takes everything from offset to the end of
            // source. An offset past the end throws, and Parse returns null.
            string substring = source.Substring(begin, end);
            // A leading subfile type is removed, then a single leading L, so the first element
            // code starts at the first character; for example "DLXYZ1" becomes "XYZ1".
            if(substring.StartsWith("DL") || substring.StartsWith("ID"))
            {
                substring = substring.Substring(2);
            }
            if(substring.StartsWith("L"))
            {
                substring = substring.Substring(1);
            }

            // Both characters end an element, so neither separator can remain inside a value.
            string[] lines = substring.Split(new char[] { data_element_separator, segment_terminator});
            foreach (string line in lines)
            {
                // Pieces shorter than a three-character code are skipped. In each kept piece the
                // first three characters are the code and the rest, trimmed of spaces, tabs and
                // line breaks, is the value, so "XYZ  42 " gives XYZ and 42.
                if (string.IsNullOrEmpty(line) || line.Length < 3) continue;

                string s3 = line.Substring(0, 3);
                string s = line.Substring(3, line.Length - 3).Trim(new char[]{' ', '\t', '\r', '\n'});

                // Insert Field
                found_bar_codes.ContainsKey(s3);
                // Indexer assignment lets a code that appears twice keep its last value instead of
                // throwing.
                found_bar_codes[s3] = s;
            }

        }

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
                    // The code comes before the first tab and the name after it. A line without a
                    // tab or a repeated code throws while the instance is constructed.
                    string[] pairs = line.Split('\t');
                    result.Add(pairs[0], pairs[1]);
                }
            }
            return result;
        }

        public ParserResult Parse(string normalizedText, string scannedText)
        {
            _fields = new Dictionary<string, string>();
            _failed = new List<string>();
            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();

            _fields.Add("SPEC", "AAMVA DL/ID 2005");

            // Header positions and separators are read from the text as scanned, not from
            // normalizedText.
            source = scannedText;

            // The indent level is restored in the catch blocks when an exception skips a
            // decrement.
            int indent_level = Debug.IndentLevel;
            try
            {
                Debug.IndentLevel++;
                ParseHeader();
                Debug.IndentLevel--;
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

        public V03_1_AB():
            base(21,3)
        {
        }
        #region Parsers
        private void ParseHeader()
        {
            // Indices: 15 to 16 hold the AAMVA version, 17 to 18 the jurisdiction version, and 19
            // up to header_length the entry count.
            const int aamva_version_index = 15;
            const int jurisdiction_version_index = 17;
            const int number_of_entries_index = 19;

	        if(source[0] != '@')
	        {
                throw new ParserException(Resources.ComplianceIndicatorNotFound);
	        }

            data_element_separator = source[1];
            record_separator = source[2];
            segment_terminator = source[3];

            file_type = source.Substring(4, 5);

	        // The IIN is stored before the version check; if that check throws, Parse returns null
	        // and this partial _fields is dropped.
	        _fields.Add("IIN",source.Substring(9, 6));
            
            // a version that differs from the expected one is not parsed
            if (aamva_version_number != Convert.ToInt32(source.Substring(aamva_version_index, (jurisdiction_version_index - aamva_version_index))))
            {
                throw new ParserException(Resources.UnsuitableVersion);
            }
                                                              
            jurisdiction_version_number = Convert.ToInt32(source.Substring(jurisdiction_version_index, (number_of_entries_index - jurisdiction_version_index)));

            number_of_entries = Convert.ToInt32(source.Substring(number_of_entries_index, header_length - number_of_entries_index));
            // A zero or negative count is treated as one entry, so CreateDictionary still skips
            // one 10-character directory entry and reads one subfile code. For example, "00" gives
            // a data offset of header_length + 11.
            if (number_of_entries <= 0)
			{
				number_of_entries = 1;
			}
        }

        private void ParseFields(Dictionary<string, string> codes, bool mandatory)
        {
            foreach (string code in codes.Keys)
            {
                string val;
                if (found_bar_codes.ContainsKey(code) && found_bar_codes.TryGetValue(code, out val))
                {
                    string name = codes[code];
                    // Add throws when the name is already present, which makes Parse return null.
                    _fields.Add(name, val);
                }
                else if (mandatory)
                {
                    // Only the mandatory pass lists missing codes, by field name.
                    _failed.Add(codes[code]);
                }
            }
        }
        #endregion
    }
}
