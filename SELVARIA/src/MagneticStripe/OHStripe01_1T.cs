/*
 * Parses a single-track stripe whose track 1 starts with "OH". Parse rejects input that cleans
 * into more than one track, stores track 1 and runs the field parsers, most of them overridden
 * here. Each match _track1 against its own regular expression and add to _fields, while some call
 * AddFailed when nothing usable is found; CreateResult builds the result. The overrides share one
 * layout after the caret: a six-digit IIN, a license number of 1 to 13 digits, '=', a 12-character
 * date block, postal digits and a fixed-width block read by offset.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using SELVARIA.AamvaPDF417;
using SELVARIA.MagneticStripe;

#endregion

namespace SELVARIA.MagneticStripe
{
    [MagneticStripeParser("AAMVA DL/ID 2000", Priority = 2,
        Guid = "{C6314828-E84B-4DEC-AD3D-59E0242E085F}")]
    internal sealed class OHStripe01_1T : AamvaStipeBase, IParser
    {
        /// <summary>
        /// Parses track 1.
        /// </summary>
        public ParserResult Parse(string normalizedText, string scannedText)
        {
            Init();

            try
            {
                List<string> tracks =
                    Methods.CleanupTracks(Regex.Split(normalizedText, @"\r\n|\n\n|\r|\n"));
                // Only one cleaned track is accepted. With none, tracks[0] in ValidateFormat
                // throws and the catch returns null.
                if (tracks.Count > 1 || !ValidateFormat(tracks.ToArray()))
                {
                    return null;
                }

                _track1 = tracks[0];
                ParseLicenseNumber();
                ParseName();
                ParseAddress();
                ParseBirthdate();
                ParseJurisdictionCode();
                ParseCity();
                ParseIIN();
                ParseExpirationDate();
                ParsePostalCode();
                ParseGender();
                ParseEndorsements();
                ParseRestrictions();
                ParseClass();
                ParseHeight();
                ParseWeight();
                ParseEyeColor();
                ParseHairColor();
                return CreateResult();
            }
            catch (Exception ex)
            {
                Error(Debug.IndentLevel, ex);
                return null;
            }
        }

        protected override bool ValidateFormat(string[] tracks)
        {
            if (tracks[0].StartsWith("OH"))
            {
                return true;
            }
            return false;
        }

        protected override void ParseExpirationDate()
        {
            // After '=' the groups take a two-digit expiry year and the expiry month, skip four
            // digits, then take a month and a day. For example "250712340314" gives year 25, month
            // 07, birth month 03 and day 14.
            Match match = Regex.Match(_track1, @"\^\d{6}\d{1,13}=(\d{2})(\d{2})\d{4}(\d{2})(\d{2})");

            if (match.Success)
            {
                string _yyyy = match.Groups[1].Value;
                string _mm = match.Groups[2].Value;
                string _bmm = match.Groups[3].Value;
                string _dd = match.Groups[4].Value;

                var mm = int.Parse(_mm);
                // Month 00, year 00, or a month above 12 other than the codes 77, 88 and 99
                // returns here with no field and no AddFailed.
                if (mm == 0 || int.Parse(_yyyy) == 0 || (mm > 12 && mm != 77 && mm != 88 && mm != 99))
                {
                    // Invalid Expiration Date
                    return;
                }

                // The current century is put in front of the two-digit year; in any year from 2000
                // to 2099 century is 20, so "25" becomes "2025".
                int century = DateTime.Now.Year / 100;

                _yyyy = century + _yyyy;
                DateTime date;
                switch (_mm)
                {
                    case "77":
                        // Code 77 is stored as DateTime.MaxValue, which formats as "99991231".
                        _fields.Add(AamvaFields.ExpirationDate, DateTime.MaxValue.ToString("yyyyMMdd"));
                        return;
                    case "88":
                        // Code 88 builds the first of the birth month, then AddMonths(1) gives the
                        // first of the following month, e.g. 2025 + "07" + "01" -> 20250701 ->
                        // 20250801.
                        string full_date = _yyyy + _bmm + "01";
                        if (DateTimeExtension.TryParseExact(full_date, "yyyyMMdd", null,
                                                             System.Globalization.DateTimeStyles.None, out date))
                        {
                            date = date.AddMonths(1);
                            _fields.Add(AamvaFields.ExpirationDate, date.ToString("yyyyMMdd"));
                            return;
						}
                        else
						{
                            AddFailed(AamvaFields.ExpirationDate);
                            return;
                        }
                    case "99":
                        // Code 99 uses the expiry year with the birth month and day, after the day
                        // has gone through ValidateDaysInMonth; for example 2025, 03 and 14 give
                        // 20250314.
                        _dd = DateTimeExtension.ValidateDaysInMonth(_yyyy, _bmm, _dd);

                        full_date = _yyyy + _bmm + _dd;
                        if (DateTimeExtension.TryParseExact(full_date, "yyyyMMdd", null,
                                                             System.Globalization.DateTimeStyles.None, out date))
                        {
                            _fields.Add(AamvaFields.ExpirationDate, date.ToString("yyyyMMdd"));
                            return;
                        }
                        else
                        {
                            AddFailed(AamvaFields.ExpirationDate);
                            return;
                        }
                }

                // A month from 01 to 12 combines the expiry year and month with the birth day, so
                // 2025, 07 and 14 give 20250714. A value TryParseExact rejects falls through to
                // AddFailed below.
                _dd = DateTimeExtension.ValidateDaysInMonth(_yyyy, _mm, _dd);

                if (DateTimeExtension.TryParseExact(_yyyy + _mm + _dd, "yyyyMMdd", null,
                                           System.Globalization.DateTimeStyles.None, out date))
                {
                    _fields.Add(AamvaFields.ExpirationDate, date.ToString("yyyyMMdd"));
                    return;
                }

            }
            AddFailed(AamvaFields.ExpirationDate);
        }

        protected override void ParseGender()
        {
            // The fixed group is what follows the digits after the date block. .{12} covers the
            // date, then at least six digits are taken greedily, so fixed starts at the first
            // non-digit, or is the last digit if the track ends in digits. Within fixed, offsets 2
            // to 3 hold class, 4 to 13 restrictions, 14 to 17 endorsements, 18 gender, 19 to 21
            // height, 22 to 24 weight, 25 to 27 hair and 28 to 30 eye color.
            Match match = Regex.Match(_track1, @"\^\d{6}\d{1,13}=.{12}\d{0,2}\d{5}\d+(?<fixed>.+)$");

            if (match.Success)
            {
                string _const = match.Groups["fixed"].Value;

                // At least 19 characters are needed for index 18 to exist; a short block or a
                // blank gender is recorded as failed.
                if (_const.Length > 18)
                {
                    string gender = _const.Substring(18, 1).Trim();
                    if (!string.IsNullOrEmpty(gender))
                    {
                        _fields.Add(AamvaFields.Gender, gender);
                        return;
                    }
                }
            }

            AddFailed(AamvaFields.Gender);
        }

        protected override void ParseHeight()
        {
            Match match = Regex.Match(_track1, @"\^\d{6}\d{1,13}=.{12}\d{0,2}\d{5}\d+(?<fixed>.+)$");

            if (match.Success)
            {
                string _const = match.Groups["fixed"].Value;

                // Height is three characters at offset 19; a shorter fixed block skips it.
                if (_const.Length >= 22)
                {
                    string height = _const.Substring(19, 3).Trim();
                    // Height, weight, hair and eye color are added only when their validator
                    // accepts them; a missing or rejected value is left out without AddFailed.
                    if (!string.IsNullOrEmpty(height) && ValidateHeigth(height))
                    {
                        _fields.Add(AamvaFields.HeightFT, height);
                    }
                }
            }
        }

        protected override void ParseWeight()
        {
            Match match = Regex.Match(_track1, @"\^\d{6}\d{1,13}=.{12}\d{0,2}\d{5}\d+(?<fixed>.+)$");
            if (match.Success)
            {
                string _const = match.Groups["fixed"].Value;

                if (_const.Length >= 25)
                {
                    // Weight is the three characters at offsets 22 to 24, so 25 characters are
                    // needed.
                    string weight = _const.Substring(22, 3).Trim();
                    if (!string.IsNullOrEmpty(weight) && ValidateWeight(weight))
                    {
                        _fields.Add(AamvaFields.WeightLBS, weight);
                    }
                }
            }
        }
        protected override void ParseEyeColor()
        {
            Match match = Regex.Match(_track1, @"\^\d{6}\d{1,13}=.{12}\d{0,2}\d{5}\d+(?<fixed>.+)$");
            if (match.Success)
            {
                string _const = match.Groups["fixed"].Value;

                if (_const.Length >= 31)
                {
                    // Eye color comes after hair color, at offsets 28 to 30, so it needs 31
                    // characters.
                    string eyeColor = _const.Substring(28, 3).Trim();
                    if (!string.IsNullOrEmpty(eyeColor) && ValidateEyeColor(eyeColor))
                    {
                        _fields.Add(AamvaFields.EyeColor, eyeColor);
                    }
                }
            }
        }

        protected override void ParseHairColor()
        {
            Match match = Regex.Match(_track1, @"\^\d{6}\d{1,13}=.{12}\d{0,2}\d{5}\d+(?<fixed>.+)$");

            if (match.Success)
            {
                string _const = match.Groups["fixed"].Value;

                if (_const.Length >= 28)
                {
                    // Hair color is at offsets 25 to 27.
                    string hairColor = _const.Substring(25, 3).Trim();
                    if (!string.IsNullOrEmpty(hairColor) && ValidateHairColor(hairColor))
                    {
                        _fields.Add(AamvaFields.HairColor, hairColor);
                    }
                }
            }
        }

        protected override void ParseEndorsements()
        {
            Match match = Regex.Match(_track1, @"\^\d{6}\d{1,13}=.{12}\d{0,2}\d{5}\d+(?<fixed>.+)$");

            if (match.Success)
            {
                string _const = match.Groups["fixed"].Value;

                // Endorsements and restrictions are optional: an empty value or a block that is
                // too short adds nothing and records no failure.
                if (_const.Length >= 18)
                {
                    string endorsements = _const.Substring(14, 4).Trim();
                    if (!string.IsNullOrEmpty(endorsements))
                    {
                        _fields.Add(AamvaFields.EndorsementsCode, endorsements);
                    }
                }
            }
        }

        protected override void ParseRestrictions()
		{
            Match match = Regex.Match(_track1, @"\^\d{6}\d{1,13}=.{12}\d{0,2}\d{5}\d+(?<fixed>.+)$");

            if (match.Success)
            {
                string _const = match.Groups["fixed"].Value;

                if (_const.Length >= 14)
                {
                    // Restrictions take the ten characters at offsets 4 to 13, so 14 are needed.
                    string restrictions = _const.Substring(4, 10).Trim();
                    if (!string.IsNullOrEmpty(restrictions))
                    {
                        _fields.Add(AamvaFields.RestrictionCode, restrictions);
                    }
                }
            }
        }

        protected override void ParseClass()
		{
            Match match = Regex.Match(_track1, @"\^\d{6}\d{1,13}=.{12}\d{0,2}\d{5}\d+(?<fixed>.+)$");

            if (match.Success)
            {
                string _const = match.Groups["fixed"].Value;

                // Class is the two characters at offsets 2 and 3; unlike the optional codes, a
                // missing class is recorded as failed.
                if (_const.Length >= 4)
                {
                    string _class = _const.Substring(2, 2).Trim();
                    if (!string.IsNullOrEmpty(_class))
                    {
                        _fields.Add(AamvaFields.ClassificationCode, _class);
                        return;
                    }
                }
            }

            AddFailed(AamvaFields.ClassificationCode);
		}

        protected override void ParseLicenseNumber()
        {
            // Group 1 is the digits between the six-digit IIN and '=', so "^1234567890=" followed
            // by the 12-character date block gives 7890. The literal key equals
            // AamvaFields.LicenseNumber.
            Match match = Regex.Match(_track1, @"\^\d{6}(\d{1,13})=.{12}(\d{0,2})");
            if (match.Success)
            {
                string id = match.Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(id))
                {
                    _fields.Add("LicenseNumber", id);
                    return;
                }
            }
            AddFailed(AamvaFields.LicenseNumber);
        }

        protected override void ParseIIN()
        {
            // The group is always six digits on a match, so a match always adds the IIN.
            Match match = Regex.Match(_track1, @"\^(\d{6})\d{1,13}=");
            if (match.Success)
            {
                string iin = match.Groups[1].Value;
                if (!string.IsNullOrEmpty(iin))
                {
                    _fields.Add(AamvaFields.IIN, iin);
                    return;
                }
            }
            AddFailed(AamvaFields.IIN);
        }

        protected override void ParsePostalCode()
		{
			// \d{0,2} first takes two digits, and the postal group then takes up to nine more,
			// backing off when fewer follow. Eleven digits "00123456789" give 123456789; seven
			// digits "0012345" give 12345; with six, \d{0,2} gives back one digit so the postal
			// group still gets five.
			Match match = Regex.Match(_track1, @"\^\d{6}\d{1,13}=.{12}\d{0,2}(?<postalCode>\d{5,9})");
			if (match.Success)
			{
                string postalCode = match.Groups["postalCode"].Value.Trim();

				if (!string.IsNullOrEmpty(postalCode))
				{
                    if(postalCode.Length == 9)
                    {
                        // A nine-digit code gets a hyphen after the fifth digit, so 123456789
                        // becomes 12345-6789.
                        postalCode = postalCode.Insert(5, "-");
                    }
                    
                    _fields.Add(AamvaFields.MailingPostalCode, postalCode);
					return;
				}
			}

			AddFailed(AamvaFields.MailingPostalCode);
		}

		/// <summary>
		/// Jurisdiction Country Subdivision Code
		/// Use 
		/// http://www.iso.org/iso/iso_catalogue/iso_3166_2_catalogue_landing_page.htm 
		/// for reference as to this specified listing.
		/// </summary>
		protected override void ParseJurisdictionCode()
        {
            // ValidateFormat already requires the "OH" prefix, so on the Parse path this branch is
            // always taken and OH is the only code set.
            if (_track1.StartsWith("OH"))
            {
                const string jurisdictionCode = "OH";
                _fields.Add(AamvaFields.MailingJurisdictionCode, jurisdictionCode);
                return ;
            }
            
    		AddFailed(AamvaFields.MailingJurisdictionCode);
        }

        protected override void ParseBirthdate()
        {
            // Unlike the other patterns this one has no caret. After '=' it skips two digits,
            // reads the expiry month as emm, then a four-digit year, a month and a day.
            Match match = Regex.Match(_track1, @"\d{6}\d{1,13}=\d{2}(?<emm>\d{2})(?<yyyy>\d{4})(?<mm>\d{2})(?<dd>\d{2})");
            if (match.Success)
            {

                string _yyyy = match.Groups["yyyy"].Value;
                string _mm = match.Groups["mm"].Value;
                string _mmOld = match.Groups["emm"].Value;
                // Groups[4] is dd because, with no unnamed groups, the four named groups are
                // numbered 1 to 4 in order; adding an unnamed group would shift it.
                string _dd = match.Groups[4].Value;
                
                string _yyyymmdd = _yyyy + _mm + _dd;

                // When the birth month is above 12 but the expiry month is 12 or less, the expiry
                // month is used, so emm 07 with mm 13 gives month 07. When both are above 12 the
                // unswapped month is left for TryParseExact.
                if (int.Parse(_mm) > 12)
                {
                    if(int.Parse(_mmOld) <= 12)
                    {
                        //assume they swapped the columns around
                        _yyyymmdd = _yyyy + _mmOld + _dd;
                    }
                }

                DateTime birthdate;
                if (DateTimeExtension.TryParseExact(_yyyymmdd, "yyyyMMdd",
                                           null, System.Globalization.DateTimeStyles.None, out birthdate))
                {
                    _fields.Add(AamvaFields.Birthdate, birthdate.ToString("yyyyMMdd"));
                    return;
                }
            }

            AddFailed(AamvaFields.Birthdate);
        }

    }
}
