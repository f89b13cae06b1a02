using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SELVARIA.AamvaPDF417
{
    // 
    // Represents decode of 2D PDF417 bar code based on DAVDIT version 1.0.1 
    // and AAMVA2000 (Revised 7/2005) specification. For detail information see:
    // http://www.aamva.org/Committees_AbandCustomerSvcWk/MS_CS2D-Barcode.asp
    // 
    [AamvaPDF417Parser("AAMVA DL/ID 2000", Priority = 2, Guid = "{1AD8AF8D-1F10-49f0-82D8-DA622268D8B8}")]
    sealed class V01_Aamva630 : AamvaBase, IParser
    {
        /// <summary>
        /// In these resources the columns are swapped: the code is in the second column and the
        /// name in the first. A duplicate code or a line without a tab throws.
        /// </summary>
        private static Dictionary<string, string> DataElementMap(string list)
        {
            var d = new Dictionary<string, string>();

            var lines = list.Split('\n');
            foreach (var item in lines)
            {
                if (!String.IsNullOrEmpty(item))
                {
                    var values = item.Split(new char[] { UsConstants.HorizontalTabulationCharacter });
                    d.Add(values[1], values[0]);
                }
            }

            return d;
        }

        public ParserResult Parse(string normalizedText, string scannedText)
        {
            _fields = new Dictionary<string, string>();
            _failed = new List<string>();

            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();

            _fields.Add("SPEC", "AAMVA DL/ID 2000");

            source = normalizedText;

            //  6.2.2 File and header structure

            //  NOTE 1  The first six blocks (@ ANSI header) are 23 columns and three rows.
            //  NOTE 2  Row 2 of the header lists the file ID in columns 2 ?6, the IIN in columns ?11 and the version number in columns 21 ?22 (i.e. 000000).
            //  NOTE 3  The next block specifies the number of entries four columns and one row. The number of entries represents the number of subfiles that follow in the file. For CVs the number of entries is always one.
            //  NOTE 4  The next block gives the offset relative to the start of the file at which the subfile designator for the subfile begins. The length of the offset is four columns and one row.
            //  NOTE 5  The next block gives the length of the specific subfile, i.e. a DL/ID subfile. The length is in four columns and one row.

            int indentLevel = Debug.IndentLevel;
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

                var dri = new IdentityCardPresenter(_fields);

                return new ParserResult( dri, _fields.Keys, _failed );
            }
            catch (ParserException)
            {
                Debug.IndentLevel = indentLevel;
                return null;
            }
            catch (Exception )
            {
                Debug.IndentLevel = indentLevel;
                return null;
            }
        }

        /// <summary>
        /// Moves the first four characters to the end, so 19801231 becomes 12311980.
        /// </summary>
        private void ConvertDates()
        {
            var dates = new[] { "ExpirationDate", "Birthdate", "IssueDate" };
            foreach (var item in dates)
            {
                string val;
                if (_fields.TryGetValue(item, out val))
                {
                    val = (val + val.Substring(0, 4)).Remove(0, 4);
                    _fields[item] = val;
                }
            }
        }

        private void ParseFields(Dictionary<string, string> codes, bool mandatory)
        {
            string elementValue;
            foreach (var i in codes.Keys)
            {
                if (found_bar_codes.ContainsKey(i) && found_bar_codes.TryGetValue(i, out elementValue))
                {
                    var name = codes[i];
                    // Add is used without a check, so a duplicate field name throws and Parse
                    // returns null.
                    _fields.Add(name, elementValue);
                }
                else if (mandatory)
                {
                    _failed.Add(codes[i]);
                }
            }
        }

        /// <summary>
        /// Field initialisers, so a bad resource fails when the object is constructed rather than
        /// in Parse.
        /// </summary>
        private Dictionary<string, string> mandatory = DataElementMap(Properties.Resources.Aamva2D01MandatoryElements);
        private Dictionary<string, string> optional = DataElementMap(Properties.Resources.Aamva2D01OptionalElements);

        public V01_Aamva630() : base(19, 1)
        {
        }

        private void ParseHeader()
        {
            if (source[0] != UsConstants.MagicCookie)
            {
                throw new ParserException(Properties.Resources.ComplianceIndicatorNotFound);
            }

            data_element_separator = source[1];
            record_separator = source[2];
            // Both the standard record separator and 0x1C are accepted.
            if (record_separator != UsConstants.RecordSeparator &&
                record_separator != '\x1C')
            {
                throw new ParserException(Properties.Resources.RecordSeparatorNotFound);
            }
            segment_terminator = source[3];

            // Actual Header
            file_type = source.Substring(4, 5);
            if (file_type != "AAMVA")
                throw new ParserException("Not AAMVA");

            _fields.Add(UsConstants.IIN, source.Substring(9, 6));

            // The two-digit version must equal the one passed to the base constructor, which is 1
            // here.
            if (aamva_version_number != Convert.ToInt32(source.Substring(15, 2)))
            {
                throw new ParserException(Properties.Resources.UnsuitableVersion);
            }
            // The entry count is at offset 17 because this layout has no jurisdiction version
            // field.
            number_of_entries = Convert.ToInt32(source.Substring(17, 2));
        }
    }
}
