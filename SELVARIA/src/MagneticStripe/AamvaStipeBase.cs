/*
 * Holds the shared field readers for parsers of three-track magnetic stripes in AAMVA layout. A
 * subclass's Parse calls Init, fills _track1, _track2 and _track3, and then calls the readers it
 * needs. Each reader matches a regular expression against one track and either adds one entry to
 * _fields or records the field name in _failed; CreateResult packages both. Readers see only the
 * tracks and _offset, so call order does not change what any of them finds. Track 3 readers locate
 * a fixed-width block after a '+', '%' or '#' marker and read columns at set positions, shifted by
 * _offset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
    internal abstract class AamvaStipeBase
    {
        protected List<string> _failed;
        protected Dictionary<string, string> _fields;

        protected static void Error(int indent, Exception ex)
        {
            System.Diagnostics.Debug.IndentLevel = indent;
        }
        /// <summary>
        /// Must run at the start of each parse: it assigns new collections, so entries from an
        /// earlier card neither leak into the next result nor collide in Add.
        /// </summary>
        protected virtual void Init()
        {
            _fields = new Dictionary<string, string>();
            _failed = new List<string>();
        }
        protected string _track1 = string.Empty;
        protected string _track2 = string.Empty;
        protected string _track3 = string.Empty;

        #region Values processing

        // Ordinary stipe

        #region Validation stuff

        protected int _offset;

        protected virtual void AddFailed(string field)
        {
            if (_failed != null)
            {
                _failed.Add(field);
            }
        }
        /// <summary>
        /// Track 2 must begin ";636", and track 1 must begin with '%' and two letters but not "%B"
        /// plus a digit. A missing or short track 2 fails the check.
        /// </summary>
        protected virtual bool ValidateFormat(string[] tracks)
        {
            // Checks are ordered so that each index is in range before it is read: track 2 must
            // exist and have at least four characters before its first four are examined.
            if (tracks.Length < 2 || tracks[1].Length < 4 || tracks[1][0] != ';')
            {
                return false;
            }

            if (tracks[1][1] != '6')
            {
                return false;
            }

            if (tracks[1].Substring(1, 3) != "636")
            {
                return false;
            }

            // This count check comes after track 2 has been read, so a two-element array passes
            // the track 2 tests and is rejected only here.
            if (tracks.Length < 3)
            {
                return false;
            }

            var m = Regex.Match(tracks[0], @"^%[A-Za-z]{2}");
            if (!m.Success)
            {
                return false;
            }

            m = Regex.Match(tracks[0], @"^%B\d");
            if (m.Success)
            {
                return false;
            }

            return true;
        }
        #endregion

        protected virtual void ParseName()
        {
            // The leading run of word characters and spaces swallows the jurisdiction and city up
            // to the first '^', since '%' is not a word character. For "%CAPALO ALTO^DOE$JOHN^123
            // MAIN ST^" the name group is "DOE$JOHN", ending at the next '^', with the '$' kept.
            var m = Regex.Match(_track1, @"[\w\s]{2,15}\^*(?<name>[-a-zA-Z0-9,\$\s'\.\\/]{1,35})\^*?");
            if (m.Success)
            {
                string name = m.Groups["name"].Value.Trim();
                if (!string.IsNullOrEmpty(name))
                {
                    _fields.Add(AamvaFields.Name, name);
                    return;
                }
            }

            AddFailed(AamvaFields.Name);
        }

        /// <summary>
        /// names[0] is the last name, [1] the first and [2] the middle. Runs of characters other
        /// than letters, digits, underscore and '-' become one space. A missing last or first name
        /// is recorded as failed; a missing middle name is not.
        /// </summary>
        protected void ExtractNames(string[] names)
        {
            if (names.Length > 0)
            {
                _fields.Add(
                    AamvaFields.LastName,
                    Regex.Replace(names[0], @"[^-\w]+", " "));
            }
            else
            {
                AddFailed(AamvaFields.LastName);
            }

            if (names.Length > 1)
            {
                _fields.Add(
                    AamvaFields.FirstName,
                    Regex.Replace(names[1], @"[^-\w]+", " "));
            }
            else
            {
                AddFailed(AamvaFields.FirstName);
            }

            if (names.Length > 2)
            {
                _fields.Add(
                    AamvaFields.MiddleName,
                    Regex.Replace(names[2], @"[^-\w]+", " "));
            }
        }
        protected virtual void ParseExpirationDate()
        {
            // Group 1 is the two digits right after '=' and group 2 the next two. Four characters
            // are skipped, then groups 3 and 4 take the following pairs. For "=2512" then "1980"
            // then "0315": emm is "25", mm "12", dd "03" and yyyy "15".
            const string pattern = @"^;\d{6}\d{1,13}=(\d{2})(\d{2})\d{4}(\d{2})(\d{2})";
            var m = Regex.Match(_track2, pattern);
            if (m.Success)
            {
                var dt = DateTime.MinValue;
                var emm = m.Groups[1].Value;
                var mm = m.Groups[2].Value;
                var dd = m.Groups[3].Value;
                var yyyy = m.Groups[4].Value;
                var mmInt = int.Parse(mm);
                // Month 00, year 00, or a month over 12 other than 77, 88 and 99 returns without
                // adding a field and without recording a failure.
                if (int.Parse(mm) == 0 || int.Parse(emm) == 0 || mmInt > 12 && mmInt != 77 && mmInt != 88 && mmInt != 99)
                {
                    return;
                }

                // The two-digit year is placed in the current century: with the clock in the
                // 2000s, "25" becomes "2025".
                int year_century = DateTime.Now.Year / 100;
                emm = year_century.ToString(CultureInfo.InvariantCulture) + emm;

                switch (mm)
                {
                    case "77":
                        // Month 77 stores DateTime.MaxValue formatted as yyyyMMdd.
                        _fields.Add(AamvaFields.ExpirationDate, DateTime.MaxValue.ToString("yyyyMMdd"));
                        return;
                    case "88":
                        // Builds year, the dd pair and day 01, then adds a month. With emm "2025"
                        // and dd "03", "20250301" becomes "20250401".
                        var n88 = emm + dd + "01";
                        if (DateTimeExtension.TryParseExact(n88, "yyyyMMdd", null, DateTimeStyles.None, out dt))
                        {
                            dt = dt.AddMonths(1);
                            _fields.Add(AamvaFields.ExpirationDate, dt.ToString("yyyyMMdd"));
                            return;
                        }
                        break;
                    case "99":
                        // Here the dd pair serves as the month and yyyy as the day; both pass
                        // through ValidateDaysInMonth before parsing.
                        yyyy = DateTimeExtension.ValidateDaysInMonth(emm, dd, yyyy);
                        var n99 = emm + dd + yyyy;
                        if (DateTimeExtension.TryParseExact(n99, "yyyyMMdd", null, DateTimeStyles.None, out dt))
                        {
                            _fields.Add(AamvaFields.ExpirationDate, dt.ToString("yyyyMMdd"));
                            return;
                        }
                        break;
                    default:
                        // With the example values, result is "202512" followed by whatever
                        // ValidateDaysInMonth returns for "15". A parse failure falls through to
                        // AddFailed.
                        yyyy = DateTimeExtension.ValidateDaysInMonth(emm, mm, yyyy);
                        var result = emm + mm + yyyy;
                        if (DateTimeExtension.TryParseExact(result, "yyyyMMdd", null, DateTimeStyles.None, out dt))
                        {
                            _fields.Add(AamvaFields.ExpirationDate, dt.ToString("yyyyMMdd"));
                            return;
                        }
                        break;
                }
            }

            AddFailed(AamvaFields.ExpirationDate);
        }
        protected virtual void ParseAddress()
        {
            // Track 1 is read as jurisdiction, city, name and address separated by '^'. For
            // "%CAPALO ALTO^DOE$JOHN^123 MAIN ST^" the address group is "123 MAIN ST".
            var m = Regex.Match(_track1,
                @"(?<jc>\w{2})(?<city>[-\w\s'\.]{2,13})\^*(?<name>[-a-zA-Z0-9,\$\s\.']{1,35})\^*(?<address>[-a-zA-Z0-9,#\$\s\\/\.']{1,})?");
            if (m.Success)
            {
                string addr = m.Groups["address"].Value.Trim();
                // Runs of characters other than word characters, hyphen, backslash, slash, period
                // and apostrophe collapse to one space, so '#' and ',' become spaces; an address
                // that ends up empty is recorded as failed.
                addr = Regex.Replace(addr, @"[^-\w\\/\.']+", " ");

                if (!string.IsNullOrEmpty(addr))
                {
                    _fields.Add(AamvaFields.MailingAddress, addr);
                    return;
                }
            }

            AddFailed(AamvaFields.MailingAddress);
        }
        protected virtual void ParseGender()
        {
            // The greedy .* lands on the last '+', '%' or '#' that still has at least fourteen
            // characters after it. The thirteen characters after the marker are skipped, and the
            // rest is the fixed block. Gender is its column 16, read without _offset, unlike the
            // other fixed-block readers.
            var m = Regex.Match(_track3, @"^.*[+%#].{13}(?<fixed>.+)$");
            if (m.Success)
            {
                var fixed_field = m.Groups["fixed"].Value;
                if (fixed_field.Length > 16)
                {
                    var gender = fixed_field.Substring(16, 1).Trim();
                    if (!string.IsNullOrEmpty(gender))
                    {
                        _fields.Add(AamvaFields.Gender, gender);
                        return;
                    }
                }
            }

            AddFailed(AamvaFields.Gender);
        }
        #region Parse functions

        /// <summary>
        /// The pattern is not anchored, so any string containing m, M, f, F, 1 or 2 anywhere
        /// passes.
        /// </summary>
        protected virtual bool ValidateGender(string gender)
        {
            var m = Regex.Match(gender, @"m|M|f|F|1|2");
            return m.Success;
        }
        protected virtual bool ValidateHeigth(string height)
        {
            // A three-character value passes when it is digits with an optional leading space,
            // such as "510" or " 95".
            var m = Regex.Match(height, @"[\s\d]\d\d");
            return m.Success;
        }
        protected virtual bool ValidateWeight(string weight)
        {
            var m = Regex.Match(weight, @"[\s\d]\d\d");
            return m.Success;
        }
        protected virtual bool ValidateHairColor(string colorCode)
        {
            var m = Regex.Match(colorCode, @"[A-Za-z]{3}");
            return m.Success;
        }
        protected virtual bool ValidateEyeColor(string colorCode)
        {
            var m = Regex.Match(colorCode, @"[A-Za-z]{3}");
            return m.Success;
        }
        protected virtual void ParseHeight()
        {
            var m = Regex.Match(_track3, @"^.*[+%#].{13}(?<fixed>.+)$");
            if (m.Success)
            {
                var fixed_field = m.Groups["fixed"].Value;
                // Height sits in columns 17 to 19 of the fixed block, moved right by _offset.
                int pos = 17 + _offset;
                // A block too short for the three characters skips the height.
                if (fixed_field.Length >= pos + 3)
                {
                    var height = fixed_field.Substring(pos, 3);
                    if (!string.IsNullOrEmpty(height))
                    {
                        if (ValidateHeigth(height))
                        {
                            // A leading 1 or 2 marks centimetres and anything else feet, so "180"
                            // goes to HeightCM and "510" to HeightFT. Values that fail validation
                            // add nothing and are not recorded as failed.
                            _fields.Add(
                                Regex.Match(height, @"^[12]").Success ? AamvaFields.HeightCM : AamvaFields.HeightFT,
                                height);
                        }
                    }
                }
            }
        }
        protected virtual void ParseWeight()
        {
            var m = Regex.Match(_track3, @"^.*[+%#].{13}(?<fixed>.+)$");
            if (m.Success)
            {
                var fixed_field = m.Groups["fixed"].Value;
                int pos = 20 + _offset;
                if (fixed_field.Length >= pos + 3)
                {
                    var weight = fixed_field.Substring(pos, 3);
                    if (!string.IsNullOrEmpty(weight))
                    {
                        if (ValidateWeight(weight))
                        {
                            try
                            {
                                // Values above 100 are taken as pounds and others as kilograms, so
                                // "180" is WeightLBS and "075" WeightKG. int.Parse accepts the
                                // leading space the validator allows. Any exception here,
                                // including a duplicate key from Add, is swallowed and leaves the
                                // field absent.
                                _fields.Add(int.Parse(weight) > 100 ? AamvaFields.WeightLBS : AamvaFields.WeightKG, weight);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }
        protected virtual void ParseEyeColor()
        {
            var m = Regex.Match(_track3, @"^.*[+%#].{13}(?<fixed>.+)$");
            if (m.Success)
            {
                var fixed_field = m.Groups["fixed"].Value;
                // Eye colour is columns 26 to 28 and hair colour columns 23 to 25, each shifted by
                // _offset. Trimmed values must still hold three letters in a row to be stored.
                int pos = 26 + _offset;
                if (fixed_field.Length >= pos + 3)
                {
                    var color = fixed_field.Substring(pos, 3).Trim();
                    if (!string.IsNullOrEmpty(color))
                    {
                        if (ValidateEyeColor(color))
                        {
                            _fields.Add(AamvaFields.EyeColor, color);
                        }
                    }
                }
            }
        }
        protected virtual void ParseHairColor()
        {
            var m = Regex.Match(_track3, @"^.*[+%#].{13}(?<fixed>.+)$");
            if (m.Success)
            {
                var fixed_field = m.Groups["fixed"].Value;
                int pos = 23 + _offset;
                if (fixed_field.Length >= pos + 3)
                {
                    var color = fixed_field.Substring(pos, 3).Trim();
                    if (!string.IsNullOrEmpty(color))
                    {
                        if (ValidateHairColor(color))
                        {
                            _fields.Add(AamvaFields.HairColor, color);
                        }
                    }
                }
            }
        }
        protected virtual void ParseEndorsements()
        {
            var m = Regex.Match(_track3, @"^.*[+%#].{13}(?<fixed>.+)$");
            if (m.Success)
            {
                var fixed_field = m.Groups["fixed"].Value;
                // Columns 12 to 15 plus _offset; blank or missing endorsements are not recorded as
                // failed.
                int pos = 12 + _offset;
                if (fixed_field.Length >= pos + 4)
                {
                    var endorsements = fixed_field.Substring(pos, 4).Trim();
                    if (!string.IsNullOrEmpty(endorsements))
                    {
                        _fields.Add(AamvaFields.EndorsementsCode, endorsements);
                    }
                }
            }
        }
        protected virtual void ParseRestrictions()
        {
            var m = Regex.Match(_track3, @"^.*[+%#].{13}(?<fixed>.+)$");
            if (m.Success)
            {
                var fixed_field = m.Groups["fixed"].Value;
                // Columns 2 to 11 plus _offset; as with endorsements, an empty value is skipped
                // without a failure entry.
                int pos = 2 + _offset;
                if (fixed_field.Length >= pos + 10)
                {
                    var restrictions = fixed_field.Substring(pos, 10).Trim();
                    if (!string.IsNullOrEmpty(restrictions))
                    {
                        _fields.Add(AamvaFields.RestrictionCode, restrictions);
                    }
                }
            }
        }
        protected virtual void ParseClass()
        {
            var m = Regex.Match(_track3, @"^.*[+%#].{13}(?<fixed>.+)$");
            if (m.Success)
            {
                var fixed_field = m.Groups["fixed"].Value;
                // Class is the first two columns. Unlike the neighbouring readers, a missing class
                // is recorded as failed.
                int pos = 0 + _offset;
                if (fixed_field.Length >= pos + 2)
                {
                    var classification = fixed_field.Substring(pos, 2).Trim();
                    if (!string.IsNullOrEmpty(classification))
                    {
                        _fields.Add(AamvaFields.ClassificationCode, classification);
                        return;
                    }
                }
            }

            AddFailed(AamvaFields.ClassificationCode);
        }
        #endregion

        protected virtual void ParseLicenseNumber()
        {
            // Group 1 is the digits between the six-digit prefix and '='; after twelve skipped
            // characters, up to five more digits are appended. For ";63601234567 8=25121980031542"
            // without the space, group 1 is "345678" and group 2 "42", giving "34567842".
            var m = Regex.Match(_track2, @"^;\d{6}(\d{1,13})=.{12}(\d{0,5})");
            if (m.Success)
            {
                var lic = m.Groups[1].Value + m.Groups[2].Value;
                lic = lic.Trim();

                if (!string.IsNullOrEmpty(lic))
                {
                    _fields.Add("LicenseNumber", lic);
                    return;
                }
            }

            AddFailed(AamvaFields.LicenseNumber);
        }
        protected virtual void ParseIIN()
        {
            // The six digits right after ';' are stored as IIN, such as "636012".
            var m = Regex.Match(_track2, @"^;(\d{6})\d{1,13}=");
            if (m.Success)
            {
                var iin = m.Groups[1].Value;
                if (!string.IsNullOrEmpty(iin))
                {
                    _fields.Add(AamvaFields.IIN, iin);
                    return;
                }
            }

            AddFailed(AamvaFields.IIN);
        }
        protected virtual void ParsePostalCode()
        {
            // Takes four to eleven upper-case letters, digits or spaces, starting two characters
            // after the marker. Six characters get a space at 3 ("K1A0B1" becomes "K1A 0B1") and
            // nine get a hyphen at 5 ("123456789" becomes "12345-6789"). Other lengths are kept as
            // they are.
            var m = Regex.Match(_track3, @"^.*[+%#].{2}([A-Z0-9\s]{4,11})");
            if (m.Success)
            {
                var postal = m.Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(postal))
                {
                    if (postal.Length == 6)
                    {
                        postal = postal.Insert(3, " ");
                    }

                    if (postal.Length == 9)
                    {
                        postal = postal.Insert(5, "-");
                    }

                    _fields.Add(AamvaFields.MailingPostalCode, postal);
                    return;
                }
            }

            AddFailed(AamvaFields.MailingPostalCode);
        }
        protected virtual void ParseCity()
        {
            // The match starts at the jurisdiction letters, since '%' is not a word character, so
            // "%CAPALO ALTO^" yields "PALO ALTO". At most 13 characters are taken, so a longer
            // city is cut short.
            var m = Regex.Match(_track1, @"\w{2}([\w\s'\.-]{1,13})\^*");
            if (m.Success)
            {
                string city = m.Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(city))
                {
                    city = Regex.Replace(city, @"[^-\w]+", " ");
                    _fields.Add(AamvaFields.MailingCity, city);
                    return;
                }
            }

            AddFailed(AamvaFields.MailingCity);
        }
        protected virtual void ParseJurisdictionCode()
        {
            var m = Regex.Match(_track1, @"^%(\w{2})");
            if (m.Success)
            {
                var jc = m.Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(jc))
                {
                    _fields.Add(AamvaFields.MailingJurisdictionCode, jc);
                    return;
                }
            }

            AddFailed(AamvaFields.MailingJurisdictionCode);
        }
        protected virtual void ParseBirthdate()
        {
            // Two digits after '=' are skipped, then come emm, a four-digit yyyy, mm and dd. With
            // "=2512" "1980" "0315", emm is "12", yyyy "1980", mm "03" and dd "15", giving
            // "19800315".
            const string pattern = @"^;\d{6}\d{1,13}=\d{2}(?<emm>\d{2})(?<yyyy>\d{4})(?<mm>\d{2})(?<dd>\d{2})";
            var m = Regex.Match(_track2, pattern);
            if (m.Success)
            {
                var dt = DateTime.MinValue;
                var yyyy = m.Groups["yyyy"].Value;
                var mm = m.Groups["mm"].Value;
                var emm = m.Groups["emm"].Value;
                // Groups[4] is dd, since the pattern has no unnamed groups and named groups are
                // numbered in order.
                var dd = m.Groups[4].Value;
                var result = yyyy + mm + dd;
                // When mm is over 12 but emm is a valid month, emm is used as the month instead:
                // mm "88" with emm "12" gives yyyy + "12" + dd.
                if (int.Parse(mm) > 12 && int.Parse(emm) <= 12)
                {
                    result = yyyy + emm + dd;
                }
                if (DateTimeExtension.TryParseExact(result, "yyyyMMdd", null, DateTimeStyles.None, out dt))
                {
                    _fields.Add(AamvaFields.Birthdate, dt.ToString("yyyyMMdd"));
                    return;
                }
            }

            AddFailed(AamvaFields.Birthdate);
        }
        /// <summary>
        /// Init assigns new collections rather than clearing these, so a later parse does not
        /// change the dictionary handed to the presenter.
        /// </summary>
        protected virtual ParserResult CreateResult()
        {
            var presenter = new IdentityCardPresenter(_fields);
            var parsed = new List<string>(_fields.Keys).ToArray();
            var failed = _failed.ToArray();

            return new ParserResult(presenter, parsed, failed);
        }
        #endregion
    }
}
