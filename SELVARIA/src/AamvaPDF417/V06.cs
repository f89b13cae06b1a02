/*
 * Decodes a PDF417 AAMVA DL/ID text into named fields. Parse clears all per-call state, reads the
 * fixed-width header, lets the base CreateDictionary fill found_bar_codes, and then copies
 * mandatory elements and then optional ones into _fields. The field names come from two maps that
 * the constructor builds from resource text. Mandatory elements missing from the text are listed
 * in _failed, and any exception makes the whole call return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SELVARIA.AamvaPDF417
{
    [AamvaPDF417Parser("AAMVA DL/ID 2009", Priority = 1, Guid = "{76AEE826-FC11-4A1F-9247-1127F9C26932}")]
    sealed class V06 : AamvaBase, IParser
    {
        /// <summary>
        /// Builds a map from element code to field name out of resource text. Each non-empty line
        /// is split on tab: column 0 is the key and column 1 the name, and Trim also drops the '\r'
        /// left by CRLF lines. A repeated key keeps its first name. A non-empty line with no tab
        /// makes values[1] throw, and since this runs in the constructor, the parser is then never
        /// created.
        /// </summary>
        private Dictionary<string, string> DataElementMap(string list)
        {
            var d = new Dictionary<string, string>();

            var lines = list.Split('\n');
            foreach (var item in lines)
            {
                if (!String.IsNullOrEmpty(item))
                {
                    var values = item.Split(new char[] { UsConstants.HorizontalTabulationCharacter });

                    var key = values[ 0 ].Trim();
                    var value = values[ 1 ].Trim();
                    if (!d.ContainsKey(key))
                    {
                        d.Add(key, value);
                    }
                }
            }

            return d;
        }

        public ParserResult Parse( string normalizedText, string scannedText )
        {
            _fields = new Dictionary<string, string>();
            // Every call starts a fresh failed list, as in the other parsers.
            _failed = new List<string>();

            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();

            _fields.Add( "SPEC", "AAMVA DL/ID 2005" );

            source = normalizedText;

            // The saved level lets both catch blocks undo the increments whose matching decrement
            // a throw skipped.
            int indentLevel = Debug.IndentLevel;
            try
            {
                Debug.IndentLevel++;
                ParseHeader();
                Debug.IndentLevel--;

                // This call must sit between ParseHeader and ParseFields, because found_bar_codes
                // was just emptied and ParseFields reads only what is put there.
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

        private void ParseFields(Dictionary<string, string> codes, bool mandatory)
        {
            string elementValue;
            foreach (var i in codes.Keys)
            {
                if (found_bar_codes.ContainsKey(i) && found_bar_codes.TryGetValue(i, out elementValue))
                {
                    var name = codes[i];
                    // The first value for a name wins, so mandatory values beat optional ones, and
                    // the SPEC and IIN entries added earlier are never replaced.
                    if (!_fields.ContainsKey(name))
                    {
                        _fields.Add(name, elementValue);
                    }
                }
                else if (mandatory)
                {
                    _failed.Add(codes[i]);
                }
            }
        }

        Dictionary<string, string> mandatory;
        Dictionary<string, string> optional;

        public V06() : base( 21, 6 )
        {
            mandatory = DataElementMap( Properties.Resources.Aamva2D06MandatoryElements );
            optional = DataElementMap( Properties.Resources.Aamva2D06OptionalElements );
        }

        /// <summary>
        /// Reads fixed columns: 0 is the magic cookie, 1..3 are separators, 4..8 the file type,
        /// 9..14 the IIN, 15..16 the version, 17..18 the jurisdiction version and 19..20 the entry
        /// count. Text under 21 characters makes Substring throw, so Parse returns null.
        /// </summary>
        private void ParseHeader()
        {
            if ( source[ 0 ] != UsConstants.MagicCookie )
            {
                throw new ParserException( Properties.Resources.ComplianceIndicatorNotFound );
            }

            data_element_separator = source[ 1 ];
            record_separator = source[ 2 ];
            segment_terminator = source[ 3 ];

            // Actual Header
            file_type = source.Substring( 4, 5 );

            _fields.Add( UsConstants.IIN, source.Substring( 9, 6 ) );

            int vn = aamva_version_number;
            // The value is still converted, so non-digit characters here throw FormatException and
            // fail the decode.
            Convert.ToInt32( source.Substring( 15, 2 ) );// Version Number is not used

            jurisdiction_version_number = Convert.ToInt32( source.Substring( 17, 2 ) );
            number_of_entries = Convert.ToInt32( source.Substring( 19, 2 ) );
            // A count of zero or less is raised to 1, e.g. "00" becomes 1.
            if ( number_of_entries <= 0 )
            {
                number_of_entries = 1;
            }
        }

        int jurisdiction_version_number;
    }
}
