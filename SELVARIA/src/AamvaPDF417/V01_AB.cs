/*
 * Parses a PDF417 AAMVA text payload whose header version matches the base class's
 * aamva_version_number, and returns a ParserResult or null. Parse calls the steps in a fixed
 * order. ParseHeader checks the '@' indicator and stores the separators and entry count in
 * base-class fields. CreateDictionary uses those separators to split the body into
 * found_bar_codes. ParseFields then runs for the mandatory map and then the optional one, copying
 * matches into _fields under their mapped names and recording missing mandatory names in _failed.
 * Each call replaces these collections, so nothing carries over between scans.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SELVARIA.Properties;

namespace SELVARIA.AamvaPDF417
{
    [AamvaPDF417Parser("AAMVA DL/ID 2005", Priority = 1, Guid = "{AEC348D1-8A75-4318-9B9F-98A50263FB85}")]
    internal sealed class V01_AB : AamvaBase, IParser
    {
        /// <summary>
        /// Alliance version #01 (DL/ID 2005)
        /// </summary>
        public V01_AB()
            : base(19, 1) { }
        /// <summary>
        /// Reads scannedText and ignores normalizedText. Any exception resets the Debug indent to
        /// its captured value and yields null, never a partial result; this covers a
        /// ParserException from the header and a FormatException from a non-numeric count.
        /// </summary>
        public ParserResult Parse(string normalizedText, string scannedText)
        {
            _fields = new Dictionary<string, string>();
            _failed = new List<string>();
            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();
            _fields.Add("SPEC", "AAMVA DL/ID 2005");
            source = scannedText;


            var indent = Debug.IndentLevel;
            try
            {
                Debug.IndentLevel++;
                this.ParseHeader();
                Debug.IndentLevel--;


                this.CreateDictionary();

                Debug.IndentLevel++;
                this.ParseFields(mandatory, true);
                Debug.IndentLevel--;


                Debug.IndentLevel++;
                this.ParseFields(optional, false);
                Debug.IndentLevel--;


                var result = new IdentityCardPresenter(this._fields);
                return new ParserResult(result, this._fields.Keys, this._failed);
            }
            catch (ParserException)
            {
                Debug.IndentLevel = indent;
                return null;
            }
            catch (Exception)
            {
                Debug.IndentLevel = indent;
                return null;
            }
        }
        /// <summary>
        /// These initializers run once per instance. Each resource line needs a code and a name
        /// separated by a tab, and a repeated code throws during construction.
        /// </summary>
        Dictionary<string, string> mandatory = DataElementMap(Resources.Aamva2D03MandatoryElements);
        Dictionary<string, string> optional = DataElementMap(Resources.Aamva2D03OptionalElements);
        private int jurisdiction_version_number;
        /// <summary>
        /// Parse Header keys/values
        /// </summary>
        private void ParseHeader()
        {
            // Header offsets: 0 is '@'; 1-3 are the element separator, record separator and
            // segment terminator; 4-8 the file type; 9-14 the IIN; 15-16 the version; 17-18 the
            // entry count.
            if (this.source[0] != '@')
            {
                throw new ParserException(Resources.ComplianceIndicatorNotFound);
            }
            this.data_element_separator = this.source[1];
            this.record_separator = this.source[2];
            this.segment_terminator = this.source[3];
            this.file_type = this.source.Substring(4, 5);
            this._fields.Add("IIN", this.source.Substring(9, 6));
            int code = this.aamva_version_number;

            // NUL and space padding is trimmed before conversion, so "01" gives 1. A value that
            // differs from aamva_version_number rejects the scan.
            code = Convert.ToInt32(this.source.Substring(15, 2).Trim(new char[] { '\0', ' ' }));
            if (code != this.aamva_version_number)
            {
                throw new ParserException(Resources.UnsuitableVersion);
            }
            number_of_entries = Convert.ToInt32(source.Substring(17, 2).Trim(new char[] { '\0', ' ' }));
            // A zero or negative count becomes 1, so CreateDictionary still checks one entry.
            if (number_of_entries <= 0)
            {
                number_of_entries = 1;
            }
        }
        /// <summary>
        /// Each non-empty line gives key fd[0] and value fd[1], and the value becomes the field
        /// name in _fields. A line without a tab throws IndexOutOfRangeException.
        /// </summary>
        private static Dictionary<string, string> DataElementMap(string list)
        {
            Dictionary<string, string> fields_desc = new Dictionary<string, string>();
            string[] mandatorycodes = list.Split(new char[] { '\n' });
            foreach (string md in mandatorycodes)
            {
                if (!string.IsNullOrEmpty(md))
                {
                    string[] fd = md.Split('\t');
                    fields_desc.Add(fd[0], fd[1]);
                }
            }
            return fields_desc;
        }
        /// <summary>
        /// Parse the datablock keys.
        /// </summary>
        protected override void CreateDictionary()
        {
            // Steps through 10-character entries starting at header_length. The first
            // two-character type equal to "DL" or "ID" is stored as DTYPE; if none matches, DTYPE
            // is not set.
            int index = this.header_length;

            for (int i = 0; i < this.number_of_entries; i++)
            {
                string s = source.Substring(index, 2);
                if (s == "DL" || s == "ID")
                {
                    _fields["DTYPE"] = s;
                    break;
                }

                index += 10;
            }

            // Element data is read from the fixed offset 41. A leading "DL" or "ID" and then a
            // single "L" are stripped so the string starts at the first element id.
            int start = 41;
            int length = this.source.Length - start;
            string dataelements = this.source.Substring(start, length);

            if (dataelements.StartsWith("DL") || dataelements.StartsWith("ID"))
            {
                dataelements = dataelements.Substring(2);
            }
            if (dataelements.StartsWith("L"))
            {
                dataelements = dataelements.Substring(1);
            }
            // Either separator ends an element, so "DCSSMITH" becomes key "DCS" with value
            // "SMITH". A repeated id keeps its last value.
            string[] barcodes = dataelements.Split(data_element_separator, segment_terminator);


            foreach (string barcode in barcodes)
            {
                if (!string.IsNullOrEmpty(barcode) && barcode.Length >= 3)
                {
                    string key = barcode.Substring(0, 3);
                    string value = barcode.Substring(3, barcode.Length - 3);
                    value = value.Trim(new char[] { ' ', '\t', '\r', '\n' });
                    bool contains = found_bar_codes.ContainsKey(key);
                    found_bar_codes[key] = value;
                }
            }


        }

        /// <summary>
        /// Mandatory codes missing from the scan are recorded in _failed.
        /// </summary>
        private void ParseFields(Dictionary<string, string> codes, bool mandatory)
        {
            // A code found in found_bar_codes is stored under its mapped name, and a code that is
            // missing is added to _failed only when mandatory is true. A field name already in
            // _fields makes Add throw, and Parse then returns null.
            string value;
            foreach (string key in codes.Keys)
            {
                if (found_bar_codes.ContainsKey(key) && found_bar_codes.TryGetValue(key, out value))
                {
                    string field_name = codes[key];
                    _fields.Add(field_name, value);
                }
                else if (mandatory)
                {
                    _failed.Add(codes[key]);
                }
            }
        }


    }
}
