/*
 * Reads a three-track magnetic stripe string whose tracks end with '?' and returns a parsed result
 * or null. Parse resets state with Init, splits and cleans the tracks, trims the first three, and
 * checks track 2 with ValidateFormat before any field is read. The inherited parse steps then read
 * the stored track fields in a fixed sequence, and CreateResult builds the return value. Any
 * exception is passed to Error and yields null, so a caller can try another parser.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
    /// <summary>
    /// Variant for input where tracks are delimited by '?' rather than by line breaks.
    /// </summary>
    [MagneticStripeParser( "AAMVA DL/ID 2000", Priority = 2, Guid = "{6515D66D-F65B-4c23-BA34-B94A42021227}" )]
    sealed class AamvaStripe013_3T : AamvaStipeBase, IParser
    {
        public ParserResult Parse( string normalizedText, string scannedText )
        {
            Init();

            try
            {
                // Splitting on the '?' end sentinel gives one part per track; text after the last
                // sentinel becomes an extra part.
                var parts = Regex.Split( normalizedText, @"\?", RegexOptions.Compiled );

                var cleanTracks = Methods.CleanupTracks( parts );
                // The three-track count is checked here, before ValidateFormat reads track 2.
                if ( cleanTracks.Count < 3 )
                {
                    return null;
                }

                // Trimming removes surrounding whitespace, so the character checks in
                // ValidateFormat start at the track's first real character.
                _track1 = cleanTracks[ 0 ].Trim();
                _track2 = cleanTracks[ 1 ].Trim();
                _track3 = cleanTracks[ 2 ].Trim();
                if ( !ValidateFormat( new[] { _track1, _track2, _track3 } ) )
                {
                    return null;
                }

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

                // Parse does not check the outcome of the individual steps; only a rejected format
                // or an exception returns null.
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
            // A track 2 shorter than four characters throws here or in Substring below; Parse
            // catches it and returns null.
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

            return true;
        }
    }
}
