/*
 * Decodes a stripe read that holds only track 1. Parse accepts the text if it fits one of three
 * track-1 shapes and starts with '%' and two letters. It then extracts name, address, jurisdiction
 * and city into the result. A rejected input returns null, and an exception is logged through
 * Error before null is returned.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
    [MagneticStripeParser( "AAMVA DL/ID 2000", Priority = 2, Guid = "{6DE49841-1041-4E1B-8431-FEA4AF6BF33F}" )]
    sealed class AamvaStripe016_1T : AamvaStipeBase, IParser
    {
        public ParserResult Parse( string normalizedText, string scannedText )
        {
            Init();

            try
            {
                // The accepted shapes are text ending in '^', optional spaces and '?'; a '?'
                // followed by 1 to 10 trailing characters; or 40 to 70 characters between '%' and
                // a final '?'.
                var good1 = Regex.Match( normalizedText, @"^%(?<track1>.+)\^\s*\?$", RegexOptions.Compiled );
                var good2 = Regex.Match( normalizedText, @"^%(?<track1>.+)\?(?<end>.{1,10})$", RegexOptions.Compiled );
                var good3 = Regex.Match( normalizedText, @"^%(?<track1>.{40,70})\?$", RegexOptions.Compiled );

                if ( good1.Success || good2.Success || good3.Success )
                {
                    // The whole normalized text, leading '%' included, becomes track 1.
                    _track1 = normalizedText;
                }
                else
                {
                    return null;
                }

                // An input starting with %B and a digit is turned down.
                if ( !ValidateFormat( new[] { _track1 } ) )
                {
                    return null;
                }
                ParseName();
                ParseAddress();
                ParseJurisdictionCode();
                ParseCity();

                return CreateResult();
            }
            catch ( Exception ex )
            {
                Error( Debug.IndentLevel, ex );
                return null;
            }
        }

        protected bool ValidateFormat( string[] tracks )
        {
            Match match = Regex.Match( tracks[ 0 ], "^%[A-Za-z]{2}" );
            if ( !match.Success )
            {
                return false;
            }
            match = Regex.Match( tracks[ 0 ], @"^%B\d" );
            if ( match.Success )
            {
                return false;
            }

            return true;
        }
    }
}
