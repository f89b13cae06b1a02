/*
 * Reads a three-track magnetic stripe whose second track starts with ";636". Parse splits the text
 * at each '?' end marker, cleans and trims the first three tracks, and validates track 2. It then
 * calls field readers that write to the shared _fields or record a failure. The overrides here
 * take jurisdiction and address from track 1 by pattern, postal code from track 3 by pattern, and
 * class, restrictions, endorsements, gender, height, weight and colours from fixed columns of
 * track 3; the other fields use inherited readers. Fewer than three tracks, a failed check or any
 * exception returns null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
    [MagneticStripeParser("AAMVA DL/ID 2000 Canada", Priority = 2, Guid = "{7A9D047E-6169-4268-BDD6-8E5D93957CFE}", CountryCode = "CAN")]
    internal sealed class AamvaStripe014_3T : AamvaStipeBase, IParser
    {
        public ParserResult Parse(string normalizedText, string scannedText)
        {
            Init();
            try
            {
                // Splitting on '?' removes the end markers; the pieces go through CleanupTracks
                // before the count is checked.
                List<string> tracks = Methods.CleanupTracks(Regex.Split(normalizedText, @"\?", RegexOptions.Compiled));
                if (tracks.Count >= 3)
                {
                    _track1 = tracks[0].Trim();
                    _track2 = tracks[1].Trim();
                    _track3 = tracks[2].Trim();
                }
                else
                    return null;
                if (!ValidateFormat(new[] { _track1, _track2, _track3 }))
                    return null;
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
            catch(Exception exc)
            {
                Error(Debug.IndentLevel, exc);
                return null;
            }
        }

        /// <summary>
        /// Track 2 must begin with ';' followed by "636". A track shorter than four characters
        /// throws here, inside Parse's try, so it also yields null.
        /// </summary>
        protected override bool ValidateFormat(string[] tracks)
        {
            if (tracks[1][0] != ';') return false;
            if (tracks[1][1] != '6') return false;
            if (tracks[1].Substring(1, 3) != "636") return false;

            return true;
        }

        /// <summary>
        /// Gender is the single character at column 31; a blank or invalid value is recorded as
        /// failed.
        /// </summary>
        protected override void ParseGender()
        {
            if (_track3.Length >= 32)
            {
                var val = _track3[31].ToString().Trim();
                if (!String.IsNullOrEmpty(val) && ValidateGender(val))
                {
                    _fields.Add(AamvaFields.Gender, val);
                    return;
                }
            }
            AddFailed(AamvaFields.Gender);
        }

        protected override void ParseHeight()
        {
            // Reads columns 32 to 34.
            if (_track3.Length >= 35)
            {
                var val = _track3.Substring(32, 3).Trim();
                if (!String.IsNullOrEmpty(val) && ValidateHeigth(val))
                {
                    _fields.Add(AamvaFields.HeightFT, val);
                }
            }
        }

        protected override void ParseWeight()
        {
            // Weight sits at columns 35 to 37, just after height.
            if (_track3.Length >= 38)
            {
                var val = _track3.Substring(35, 3).Trim();
                if (!String.IsNullOrEmpty(val) && ValidateWeight(val))
                {
                    _fields.Add(AamvaFields.WeightLBS, val);
                }
            }
        }

        protected override void ParseEyeColor()
        {
            // Eye colour is at columns 41-43, after hair colour. A missing or unrecognised value
            // is dropped without being marked as failed.
            if (_track3.Length >= 44)
            {
                var val = _track3.Substring(41, 3).Trim();
                if (!String.IsNullOrEmpty(val) && ValidateEyeColor(val))
                {
                    _fields.Add(AamvaFields.EyeColor, val);
                }
            }
        }

        protected override void ParseHairColor()
        {
            // Hair colour occupies columns 38-40.
            if (_track3.Length >= 41)
            {
                var val = _track3.Substring(38, 3).Trim();
                if (!String.IsNullOrEmpty(val) && ValidateHairColor(val))
                {
                    _fields.Add(AamvaFields.HairColor, val);
                }
            }
        }

        protected override void ParseEndorsements()
        {
            if (_track3.Length >= 31)
            {
                var val = _track3.Substring(27, 4).Trim();
                if (!String.IsNullOrEmpty(val))
                {
                    _fields.Add(AamvaFields.EndorsementsCode, val);
                }
            }
        }

        protected override void ParseRestrictions()
        {
            // Restrictions span the ten columns 17-26.
            if (_track3.Length >= 27)
            {
                var val = _track3.Substring(17, 10).Trim();
                if (!String.IsNullOrEmpty(val))
                {
                    _fields.Add(AamvaFields.RestrictionCode, val);
                }
            }
        }

        /// <summary>
        /// Fixed columns of track 3 read in this class: class 15-16, restrictions 17-26,
        /// endorsements 27-30, gender 31, height 32-34, weight 35-37, hair 38-40, eyes 41-43. Each
        /// reader first checks that the track reaches the end of its slot. Apart from gender, each
        /// skips a short track or blank value without recording a failure.
        /// </summary>
        protected override void ParseClass()
        {
            if (_track3.Length >= 17)
            {
                var val = _track3.Substring(15, 2).Trim();
                if (!String.IsNullOrEmpty(val))
                {
                    _fields.Add(AamvaFields.ClassificationCode, val);
                }
            }
        }

        /// <summary>
        /// Scans track 3 for the first '%' or '#', skips two characters, then takes 4 to 11
        /// letters, digits or spaces. A six-character result gets a space after its third
        /// character, so "A1B2C3" becomes "A1B 2C3". If nothing is found, the field is recorded as
        /// failed.
        /// </summary>
        protected override void ParsePostalCode()
        {
            var match = Regex.Match(_track3, @"[%#].{2}(?<postCode>[A-Z\s0-9]{4,11})+?");
            if (match.Success)
            {
                var val = match.Groups["postCode"].Value.Trim();
                if (!String.IsNullOrEmpty(val))
                {
                    if (val.Length == 6)
                    {
                        val = val.Insert(3, " ");
                    }
                    _fields.Add(AamvaFields.MailingPostalCode, val);
                    return;
                }
            }
            AddFailed(AamvaFields.MailingPostalCode);
        }

        protected override void ParseJurisdictionCode()
        {
            // Takes the two word characters right after the leading '%' of track 1, so "%ABCITY"
            // gives "AB".
            var match = Regex.Match(_track1, @"^%(\w{2})");
            if (match.Success)
            {
                var val = match.Groups[1].Value.Trim();
                if (!String.IsNullOrEmpty(val))
                {
                    _fields.Add(AamvaFields.MailingJurisdictionCode, val);
                    return;
                }
            }
            AddFailed(AamvaFields.MailingJurisdictionCode);
        }

        protected override void ParseAddress()
        {
            // Track 1 is matched as a two-character code, a 2-13 character city, a name of up to
            // 35 characters and an optional address, with '^' allowed between the parts. The
            // pattern is not anchored, so it matches at the first position where it fits.
            var match = Regex.Match(_track1, @"(?<jc>\w{2})(?<city>[-\w\s'\.]{2,13})\^*(?<name>[-a-zA-Z0-9,\$\s\.']{1,35})\^*(?<address>[-a-zA-Z0-9,#\$\s]{1,})?");
            if (match.Success)
            {
                var val = match.Groups["address"].Value.Trim();

                // Runs of characters other than letters, digits, '_' and '-' collapse to one
                // space, so "12 MAIN ST, #4" becomes "12 MAIN ST 4". A missing address group
                // leaves an empty string, which is recorded as failed.
                val = Regex.Replace(val, @"[^-\w]+", " ");

                if (!String.IsNullOrEmpty(val))
                {
                    _fields.Add(AamvaFields.MailingAddress, val);
                    return;
                }
            }
            AddFailed(AamvaFields.MailingAddress);
        }
    }
}
