/*
 * Parses AAMVA PDF417 driver licence text into labelled fields. Parse resets all state for each
 * call and reads the fixed 21-character header. It lets the base class collect element codes from
 * the DL or ID subfile, then copies the values of known codes into _fields under their
 * descriptions, first from the mandatory table and then from the optional one. Missing mandatory
 * codes are listed as failed, and any exception makes Parse return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SELVARIA.AamvaPDF417
{
    /// <summary>
    /// Represents a parser for AAMVA barcodes
    /// </summary>
    [AamvaPDF417Parser("AAMVA DL/ID 2009", Priority = 1, Guid = "{50939890-9F36-4DB0-BE4B-1450CA39C04A}")]
    internal sealed class V05_Generic : AamvaBase, IParser
    {


       
        private Dictionary<string, string> mandatory;
        private Dictionary<string, string> optional;
        private int jurisdiction_version_number;

        private Dictionary<string, string> DataElementMap(string list)
        {
            var map = new Dictionary<string, string>();

            // Each non-empty line of a resource table must be a code, a tab and a description, or
            // pair[1] throws; a code seen again keeps its first description.
            string[] tokens = list.Split('\n');

            foreach (string token in tokens)
            {

                if (!string.IsNullOrEmpty(token))
                   {

                    string[] pair = token.Split('\t');

                    string tagValue = pair[0].Trim();

                    string tagDescription = pair[1].Trim();

                    if (!map.ContainsKey(tagValue))
                        {
                            map.Add(tagValue, tagDescription);
                        }
                   }
          }

            return map;
        }

        /// <summary>
        /// 	Parses the AAMVA barcode into dictionary items
        /// </summary>
        /// <returns>The parser result, or null if the barcode could not be parsed</returns>
        public ParserResult Parse(string normalizedText, string scannedText)
        {
            _fields = new Dictionary<string, string>();
            _failed = new List<string>();
            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();
            // The state is reset on every call because ParseHeader, CreateDictionary and
            // ParseFields read and write the same instance's fields, in this order.
            _fields.Add("SPEC", "AAMVA DL/ID 2005");
            source = normalizedText;

            var indentLevel = Debug.IndentLevel;

            try
            {

                // Starts to parse the barcode into dictionary itmes
                Debug.IndentLevel++;
                ParseHeader();
                Debug.IndentLevel--;

                this.CreateDictionary();
               
                Debug.IndentLevel++;
                ParseFields(mandatory, true);
                Debug.IndentLevel--;

                Debug.IndentLevel++;
                ParseFields(optional, false);
                Debug.IndentLevel--;
                
                var presenter = new IdentityCardPresenter(_fields);
               

                return new ParserResult(presenter, _fields.Keys
                                        , _failed);
            }
            catch (ParserException)
            {
                // Any failure, including format errors from Convert.ToInt32 or out-of-range
                // Substring calls, puts the Debug indent back to where it was before the
                // increments.
                Debug.IndentLevel = indentLevel;
                return null;
            }
            catch (Exception)
            {
                Debug.IndentLevel = indentLevel;
                return null;
            }
        }

        private void ParseFields(Dictionary<string,string> codes, bool mandatory)
        {
            string value;
            string label;
            // For each element we found, we need to see if we
            // recognize the element and then parse and map it
            foreach (var entry in codes.Keys)
            {
                

                if (found_bar_codes.ContainsKey(entry) && found_bar_codes.TryGetValue(entry,out value))
                {
                    label = codes[entry];
                    
                            // A label already present keeps its first value, so an optional code
                            // mapped to the same label does not overwrite a mandatory field.
                            if (!_fields.ContainsKey(label))
                            {
                               
                                _fields.Add(label, value);
                            
                            }
                        
                }
                else if (mandatory)
                {
                    // Missing optional codes are ignored.
                    _failed.Add(codes[entry]);
                }
            }
        }

        /// <summary>
        /// Creates a parser for All Hawaii license and ID barcodes
        /// </summary>
        public V05_Generic(): base(21,5)
        {
            // The base gets a 21-character header and version 5; the two tables map element codes
            // to field labels.
            mandatory = DataElementMap(Properties.Resources.Aamva2D04HawaiiMandatoryElements);
            optional = DataElementMap(Properties.Resources.Aamva2D04HawaiiOptionalElements);


        }

        private void ParseHeader()
        {
           
            // Each AAMVA barcode should have a leading "@" as a indicator for compliance.
            if (source[0] != '@')
            {
                throw new ParserException(Properties.Resources.ComplianceIndicatorNotFound);
            }

            // Header layout: 0 '@', 1 element separator, 2 record separator, 3 segment terminator,
            // 4–8 file type, 9–14 IIN, 15–16 version, 17–18 jurisdiction version, 19–20 entry
            // count, 21 characters in all, matching header_length.
            data_element_separator = source[1];

            record_separator = source[2];

            segment_terminator = source[3];

            file_type = source.Substring(4,5);

            _fields.Add("IIN", source.Substring(9, 6));

            int spec_version = Convert.ToInt32(source.Substring(15, 2));
           


            jurisdiction_version_number = Convert.ToInt32(source.Substring(17, 2));

            number_of_entries = Convert.ToInt32(source.Substring(19, 2));

            // At least one directory entry is read, even when the count says zero.
            if (number_of_entries <= 0)
            {
                number_of_entries = 1;
            }
        }
    }
}
