/*
 * Decodes a three-track stripe read whose tracks are on separate lines. After the text is split on
 * line breaks and passed through Methods.CleanupTracks, the tracks go through ValidateFormat and
 * then the full set of field parsers, from license number to hair color, before CreateResult.
 * Every exception is logged through Error and becomes null.
 */
using System;
using System.Text.RegularExpressions;
using System.Diagnostics;


namespace SELVARIA.MagneticStripe
{
    [MagneticStripeParser( "AAMVA DL/ID 2000", Priority = 1, Guid = "{9065C406-443A-4de5-A341-42DC0C1AFC21}" )]
    sealed class AamvaStripe01_3T : AamvaStipeBase, IParser
    {
        public ParserResult Parse( string normalizedText, string scannedText )
        {
            Init();

            try
            {
                var tracks = Regex.Split( normalizedText, "\r\n|\n\n|\r|\n" );

                var cleanTracks = Methods.CleanupTracks( tracks );

                if ( !ValidateFormat( cleanTracks.ToArray() ) )
                {
                    return null;
                }

                // Tracks are taken in their cleaned order as 1, 2 and 3.
                _track1 = cleanTracks[ 0 ];
                _track2 = cleanTracks[ 1 ];
                _track3 = cleanTracks[ 2 ];

                ParseLicenseNumber();
                ParseName();
                ParseGender();
                ParseAddress();
                ParseBirthdate();
                ParseJurisdictionCode();
                ParseCity();
                ParsePostalCode();
                ParseIIN();
                ParseExpirationDate();
                ParseEndorsements();
                ParseClass();
                ParseRestrictions();
                ParseHeight();
                ParseWeight();
                ParseEyeColor();
                ParseHairColor();

                return CreateResult();
            }
            catch ( Exception ex )
            {
                Error( Debug.IndentLevel, ex );
                return null;
            }
        }
    }
}
