/*
 * Decodes a three-track AAMVA magnetic stripe delivered as {!|1...|!}{!|2...|!}{!|3...|!} frames.
 * Parse resets state with Init, pulls the tracks out with one regex and checks the prefix of track
 * 2. It then runs a fixed series of field parsers, each of which either adds a value to _fields or
 * records the field through AddFailed, and CreateResult builds the answer. Track 2 supplies the
 * IIN, license number and dates, while track 3 holds fixed columns such as postal code, class,
 * restrictions, endorsements, sex, height, weight and colors. Any exception is passed to Error and
 * yields null.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
    [MagneticStripeParser( "AAMVA DL/ID 2000", Priority = 1, Guid = "{3D45BADE-FE3B-4c1e-B6AB-7EEA350B9B20}" )]
    sealed class AamvaStripe012_3T : AamvaStipeBase, IParser
    {
        public ParserResult Parse( string normalizedText, string scannedText )
        {
            Init();

            try
            {
                // Each group is greedy and must be non-empty; text without all three frames in
                // this order is not treated as this format.
                var m = Regex.Match( normalizedText, @"{!\|1(.+)\|!}{!\|2(.+)\|!}{!\|3(.+)\|!}", RegexOptions.Compiled );
                if ( m.Success )
                {
                    _track1 = m.Groups[ 1 ].Value;
                    _track2 = m.Groups[ 2 ].Value;
                    _track3 = m.Groups[ 3 ].Value;
                }
                else
                {
                    return null;
                }

                // Only tracks[1] is examined by the override below, so track 2 must be at index 1.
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

                return CreateResult();
            }
            catch ( Exception ex )
            {
                Error( Debug.IndentLevel, ex );
                return null;
            }
        }

        /// <summary>
        /// After '=', track 2 holds the expiry YY and MM followed by the birth CCYY, MM and DD. The
        /// groups capture expiry year (1), expiry month (2), birth month (3) and birth day (4), so
        /// d and day below come from the birth date.
        /// </summary>
        protected override void ParseExpirationDate()
        {
            // VALUE   MEANING
            // 77    No expiration date (unlimited/permanent)
            // 88    Last day of expiration year of license (no day or month field)
            // 99    Last day of expiration month of license (day and month fields)

            var m = Regex.Match( _track2, @"^\d{6}\d{1,13}=(\d{2})(\d{2})\d{4}(\d{2})(\d{2})" );
            if ( m.Success == true )
            {
                var yearFirsthalf = m.Groups[ 1 ].Value;
                var month = m.Groups[ 2 ].Value;
                var d = m.Groups[ 3 ].Value;
                var day = m.Groups[ 4 ].Value;
                DateTime dt;
                int mm = Int32.Parse( month );
                // A month of 00, a year of 00, or a month above 12 other than 77, 88 or 99 leaves
                // without a value and without AddFailed; every other path that does not return
                // reaches AddFailed.
                if ( Int32.Parse( month ) == 0 || Int32.Parse( yearFirsthalf ) == 0 || mm > 12 && mm != 77 && mm != 88 && mm != 99 )
                {
                    return;
                }
                // The two-digit year gets the current century in front of it, e.g. 20 during a
                // 2000s year, so "25" becomes "2025".
                int year = DateTime.Now.Year / 100;
                yearFirsthalf = year.ToString() + yearFirsthalf;
                switch ( month )
                {
                    case "77":
                        _fields.Add( AamvaFields.ExpirationDate, DateTime.MaxValue.ToString( "yyyyMMdd" ) );
                        return;
                    // Takes day 01 of the birth month in the expiry year and moves one month
                    // ahead, e.g. year 2025 with birth month 03 gives 20250401.
                    case "88":
                        {
                            var s = yearFirsthalf + d + "01";
                            if ( DateTimeExtension.TryParseExact( s, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out dt ) )
                            {
                                dt = dt.AddMonths( 1 );
                                _fields.Add( AamvaFields.ExpirationDate, dt.ToString( "yyyyMMdd" ) );
                                return;
                            }
                            break;
                        }
                    case "99":
                        {
                            // The birth month and birth day give the month and day here, with the
                            // day first passed through ValidateDaysInMonth.
                            day = SELVARIA.DateTimeExtension.ValidateDaysInMonth( yearFirsthalf, d, day );
                            var s = yearFirsthalf + d + day;
                            if ( DateTimeExtension.TryParseExact( s, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out dt ) )
                            {
                                _fields.Add( AamvaFields.ExpirationDate, dt.ToString( "yyyyMMdd" ) );
                                return;
                            }
                            break;
                        }
                    // For an ordinary month the result joins the expiry year, the expiry month and
                    // the birth day, e.g. "=250819750115" gives 2025, 08 and 15, which becomes
                    // "20250815" once the day has passed through ValidateDaysInMonth.
                    default:
                        {
                            day = SELVARIA.DateTimeExtension.ValidateDaysInMonth( yearFirsthalf, month, day );
                            var s = yearFirsthalf + month + day;
                            if ( DateTimeExtension.TryParseExact( s, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out dt ) )
                            {
                                _fields.Add( AamvaFields.ExpirationDate, dt.ToString( "yyyyMMdd" ) );
                                return;
                            }
                            break;
                        }
                }
            }
            AddFailed( AamvaFields.ExpirationDate );
        }

        /// <summary>
        /// Only track 2 is checked: character 0 against the track identifier, character 1 against
        /// the industry identifier, and characters 1..3 against the major industry identifier. A
        /// track 2 shorter than four characters throws, and Parse turns that into null.
        /// </summary>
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

            return true;
        }

        protected override void ParsePostalCode()
        {
            // Skips two characters and takes 11 uppercase letters, digits or whitespace from track
            // 3; a value that is blank after trimming counts as failed.
            var m = Regex.Match( _track3, @"^.{2}([A-Z0-9\s]{11})" );
            if ( m.Success == true )
            {
                var val = m.Groups[ 1 ].Value.Trim();
                if ( !string.IsNullOrEmpty( val ) )
                {
                    _fields.Add( AamvaFields.MailingPostalCode, val );
                    return;
                }
            }
            AddFailed( AamvaFields.MailingPostalCode );
        }

        protected override void ParseGender()
        {
            // Each track-3 parser first checks that its column range fits before calling
            // Substring; the sex code is the single character at 29 and must also pass
            // ValidateGender.
            if ( _track3.Length >= 29 + 1 )
            {
                var val = _track3.Substring( 29, 1 ).Trim();
                if ( !string.IsNullOrEmpty( val ) && ValidateGender( val ) )
                {
                    _fields.Add( AamvaFields.Gender, val );
                    return;
                }
            }
            AddFailed( AamvaFields.Gender );
        }

        /// <summary>
        /// Height (30..32), weight (33..35), hair (36..38) and eye color (39..41) are optional: a
        /// short track or an invalid value is skipped without AddFailed.
        /// </summary>
        protected override void ParseHeight()
        {
            if ( _track3.Length >= 30 + 3 )
            {
                var val = _track3.Substring( 30, 3 ).Trim();
                if ( !string.IsNullOrEmpty( val ) && ValidateHeigth( val ) )
                {
                    _fields.Add( AamvaFields.HeightFT, val );
                }
            }
        }

        protected override void ParseWeight()
        {
            if ( _track3.Length >= 33 + 3 )
            {
                var val = _track3.Substring( 33, 3 ).Trim();
                if ( !string.IsNullOrEmpty( val ) && ValidateWeight( val ) )
                {
                    _fields.Add( AamvaFields.WeightLBS, val );
                }
            }
        }

        protected override void ParseEyeColor()
        {
            if ( _track3.Length >= 39 + 3 )
            {
                var val = _track3.Substring( 39, 3 ).Trim();
                if ( !string.IsNullOrEmpty( val ) && ValidateEyeColor( val ) )
                {
                    _fields.Add( AamvaFields.EyeColor, val );
                }
            }
        }

        protected override void ParseHairColor()
        {
            if ( _track3.Length >= 36 + 3 )
            {
                var val = _track3.Substring( 36, 3 ).Trim();
                if ( !string.IsNullOrEmpty( val ) && ValidateHairColor( val ) )
                {
                    _fields.Add( AamvaFields.HairColor, val );
                }
            }
        }

        protected override void ParseEndorsements()
        {
            // Endorsements (25..28), class (13..14) and restrictions (15..24) are required, so a
            // track that is too short or a blank column goes to AddFailed.
            if ( _track3.Length >= 25 + 4 )
            {
                var val = _track3.Substring( 25, 4 ).Trim();
                if ( !string.IsNullOrEmpty( val ) )
                {
                    _fields.Add( AamvaFields.EndorsementsCode, val );
                    return;
                }
            }
            AddFailed( AamvaFields.EndorsementsCode );
        }

        protected override void ParseClass()
        {
            if ( _track3.Length >= 13 + 2 )
            {
                var val = _track3.Substring( 13, 2 ).Trim();
                if ( !string.IsNullOrEmpty( val ) )
                {
                    _fields.Add( AamvaFields.ClassificationCode, val );
                    return;
                }
            }
            AddFailed( AamvaFields.ClassificationCode );
        }

        protected override void ParseRestrictions()
        {
            if ( _track3.Length >= 15 + 10 )
            {
                var val = _track3.Substring( 15, 10 ).Trim();
                if ( !string.IsNullOrEmpty( val ) )
                {
                    _fields.Add( AamvaFields.RestrictionCode, val );
                    return;
                }
            }
            AddFailed( AamvaFields.RestrictionCode );
        }

        protected override void ParseLicenseNumber()
        {
            // Joins the digits between the IIN and '=' with up to five digits that follow the 12
            // characters after '=', e.g. "111111123456789=25081975011567" gives "12345678967".
            var m = Regex.Match( _track2, @"^\d{6}(\d{1,13})=.{12}(\d{0,5})" );
            if ( m.Success == true )
            {
                var val = (m.Groups[ 1 ].Value + m.Groups[ 2 ].Value).Trim();

                if ( !string.IsNullOrEmpty( val ) )
                {
                    _fields.Add( UsConstants.LicenseNumber, val );
                    return;
                }
            }
            AddFailed( AamvaFields.LicenseNumber );
        }

        protected override void ParseIIN()
        {
            // The IIN is the first six digits of track 2, accepted only when 1 to 13 more digits
            // and '=' follow.
            var m = Regex.Match( _track2, @"^(\d{6})\d{1,13}=" );
            if ( m.Success == true )
            {
                var val = m.Groups[ 1 ].Value.Trim();
                if ( !string.IsNullOrEmpty( val ) )
                {
                    _fields.Add( AamvaFields.IIN, val );
                    return;
                }
            }
            AddFailed( AamvaFields.IIN );
        }

        protected override void ParseBirthdate()
        {
            // All groups are named, so they are numbered in order, and numbered group 4 is dd; emm
            // is the expiry month that precedes the birth CCYY, MM and DD.
            var m = Regex.Match( _track2, @"^\d{6}\d{1,13}=\d{2}(?<emm>\d{2})(?<yyyy>\d{4})(?<mm>\d{2})(?<dd>\d{2})" );

            if ( m.Success )
            {
                DateTime dt;
                var yyyy = m.Groups[ "yyyy" ].Value;
                var month = m.Groups[ "mm" ].Value;
                var emonth = m.Groups[ "emm" ].Value;
                var day = m.Groups[ 4 ].Value;

                var date = yyyy + month + day;
                // When the birth month field is above 12 but the expiry month is a real month, the
                // expiry month is used instead, e.g. mm 15 with emm 08 gives yyyy + "08" + dd.
                if ( Int32.Parse( month ) > 12 && Int32.Parse( emonth ) <= 12 )
                {
                    date = yyyy + emonth + day;
                }

                if ( DateTimeExtension.TryParseExact( date, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out dt ) )
                {
                    _fields.Add( AamvaFields.Birthdate, dt.ToString( "yyyyMMdd" ) );
                    return;
                }
            }
            else
            {
                AddFailed( AamvaFields.Birthdate );
            }
        }

        protected override void ParseJurisdictionCode()
        {
            // The first two word characters of track 1, as captured from its frame, become the
            // mailing jurisdiction code.
            var m = Regex.Match( _track1, @"^(\w{2})" );
            if ( m.Success == true )
            {
                var val = m.Groups[ 1 ].Value.Trim();
                if ( !string.IsNullOrEmpty( val ) )
                {
                    _fields.Add( AamvaFields.MailingJurisdictionCode, val );
                    return;
                }
            }
            AddFailed( AamvaFields.MailingJurisdictionCode );
        }
    }
}
