/*
 * Decodes a stripe read with tracks 1 and 2 on separate lines. The text is split on any line
 * break, cleaned by Methods.CleanupTracks and checked, and then parsed into license number, name,
 * address, birthdate, jurisdiction, city, IIN and expiration date. CreateResult then builds the
 * answer.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
    [MagneticStripeParser("AAMVA DL/ID 2000", Priority = 2, Guid = "{4017DE15-34C9-4e00-9D0B-EF8AE629B4D6}")]
    sealed class AamvaStripe01_2T : AamvaStipeBase, IParser
    {
        public ParserResult Parse( string normalizedText, string scannedText )
        {
            Init();

            try
            {
                var tracks = Regex.Split( normalizedText, "\r\n|\n\n|\r|\n" );

                var cleanTracks = Methods.CleanupTracks( tracks );
                // The count test runs first so that ValidateFormat can index tracks[1]; beyond the
                // first two, further tracks are ignored.
                if ( cleanTracks.Count < 2 || !ValidateFormat( cleanTracks.ToArray() ) )
                {
                    return null;
                }

                _track1 = cleanTracks[ 0 ];
                _track2 = cleanTracks[ 1 ];

                ParseLicenseNumber();
                ParseName();
                ParseAddress();
                ParseBirthdate();
                ParseJurisdictionCode();
                ParseCity();
                ParseIIN();
                ParseExpirationDate();

                return CreateResult();
            }
            catch ( Exception ex )
            {
                Error( Debug.IndentLevel, ex );
                return null;
            }
        }

        protected override bool ValidateFormat( string[] tracks )
        {
            if ( tracks[ 1 ][ 0 ] != UsConstants.TrackIdentifier2 )
            {
                return false;
            }
            if ( tracks[ 1 ][ 1 ] != UsConstants.IndustryIdentifier )
            {
                return false;
            }
            if ( tracks[ 1 ].Substring( 1, 3 ) != UsConstants.MajorIndustyIdentifier )
            {
                return false;
            }
            // Besides the track 2 checks, track 1 must start with '%' followed by two letters.
            Match match = Regex.Match( tracks[ 0 ], "^%[A-Za-z]{2}" );
            if ( !match.Success )
            {
                return false;
            }

            return true;
        }

    }
}
