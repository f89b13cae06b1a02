/*
 * Decodes a PDF417 AAMVA DL/ID text into named fields. Parse clears per-call state, reads the
 * header, lets the base CreateDictionary fill found_bar_codes, and then copies mandatory and then
 * optional elements into _fields under names from two resource maps. Mandatory elements absent
 * from the text go to _failed. Any exception makes Parse restore Debug.IndentLevel and return
 * null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SELVARIA.AamvaPDF417
{
    [AamvaPDF417Parser("AAMVA DL/ID 2011", Priority = 1, Guid = "{D541F131-33E5-469F-BF98-F634D9B6FE86}")]
    sealed class V07 : AamvaBase, IParser
    {
        /// <summary>
        /// Turns tab-separated resource lines into a map from element code (column 0) to field name
        /// (column 1). Space, tab, CR and LF are trimmed from both columns so CRLF resources work,
        /// and a duplicate key keeps its first name.
        /// </summary>
        private Dictionary<string, string> DataElementMap(string list)
        {
            // A null or empty resource fails construction with ArgumentException rather than
            // yielding an empty map, which would report no mandatory failures.
            if ( string.IsNullOrEmpty( list ) )
            {
                throw new ArgumentException( "list" );
            }

            var d = new Dictionary<string, string>();

            var lines = list.Split( new char[] { UsConstants.LineFeedCharacter } );
            foreach ( var item in lines )
            {
                if ( !String.IsNullOrEmpty( item ) )
                {
                    var values = item.Split( new char[] { UsConstants.HorizontalTabulationCharacter } );
                    // A line without a tab is skipped instead of throwing on values[1].
                    if ( values.Length >= 2 )
                    {
                        var key = values[ 0 ].Trim( new char[] { ' ', '\t', '\r', '\n' } );
                        var value = values[ 1 ].Trim( new char[] { ' ', '\t', '\r', '\n' } );
                        if ( !d.ContainsKey( key ) )
                        {
                            d.Add( key, value );
                        }
                    }
                }
            }

            return d;
        }

        public ParserResult Parse( string normalizedText, string scannedText )
        {
            _fields = new Dictionary<string, string>();
            _failed = new List<string>();
            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();

            _fields.Add( "SPEC", "AAMVA DL/ID 2011" );

            source = normalizedText;

            int indentLevel = Debug.IndentLevel;
            try
            {
                Debug.IndentLevel++;
                ParseHeader();
                Debug.IndentLevel--;

                // found_bar_codes was emptied above, so this must run before either ParseFields
                // call can find anything.
                CreateDictionary();

                Debug.IndentLevel++;
                ParseFields( mandatory, true );
                Debug.IndentLevel--;

                Debug.IndentLevel++;
                ParseFields( optional, false );
                Debug.IndentLevel--;

                var dri = new IdentityCardPresenter( _fields );

                return new ParserResult( dri, _fields.Keys, _failed );
            }
            catch ( ParserException )
            {
                Debug.IndentLevel = indentLevel;
                return null;
            }
            catch ( Exception )
            {
                Debug.IndentLevel = indentLevel;
                return null;
            }
        }

        private void ParseFields( Dictionary<string, string> codes, bool mandatory )
        {
            foreach ( var i in codes.Keys )
            {
                string elementValue;
                if ( found_bar_codes.ContainsKey( i ) && found_bar_codes.TryGetValue( i, out elementValue ) )
                {
                    var name = codes[ i ];
                    // Mandatory elements are copied first, so on a shared name the mandatory value
                    // stays; SPEC and the IIN are added earlier and are never replaced.
                    if ( !_fields.ContainsKey( name ) )
                    {
                        _fields.Add( name, elementValue );
                    }
                }
                else if ( mandatory )
                {
                    _failed.Add( codes[ i ] );
                }
            }
        }

        Dictionary<string, string> mandatory;
        Dictionary<string, string> optional;

        public V07() : base( 21, 7 )
        {
            mandatory = DataElementMap( Properties.Resources.Aamva2D06MandatoryElements );
            optional = DataElementMap( Properties.Resources.Aamva2D06OptionalElements );
        }

        int jurisdiction_version_number;

        /// <summary>
        /// The first character is not checked against the magic cookie, so any lead character is
        /// accepted. Columns 1..20 hold the separators, file type, IIN (9..14), version,
        /// jurisdiction version (17..18) and entry count (19..20), and text under 21 characters
        /// throws.
        /// </summary>
        private void ParseHeader()
        {
            data_element_separator = source[ 1 ];
            record_separator = source[ 2 ];
            segment_terminator = source[ 3 ];

            // Actual Header
            file_type = source.Substring( 4, 5 );

            _fields.Add( UsConstants.IIN, source.Substring( 9, 6 ) );

            int vn = this.aamva_version_number;
            // The value is converted only for its effect: non-numeric version digits throw
            // FormatException and fail the decode.
            Convert.ToInt32( source.Substring( 15, 2 ) );// Version Number is not used

            jurisdiction_version_number = Convert.ToInt32( source.Substring( 17, 2 ) );
            number_of_entries = Convert.ToInt32( source.Substring( 19, 2 ) );
            // An entry count of zero or less is treated as 1.
            if ( number_of_entries <= 0 )
            {
                number_of_entries = 1;
            }
        }
    }
}
