/*
 * Parses a three-track AAMVA 2000 magnetic stripe. Tracks 1 and 3 must start with % and track 2
 * with ';', and ValidateFormat requires track 2 to begin ";636". Parse then runs the field parsers
 * in a fixed order; parsers not overridden here come from AamvaStipeBase. The overrides read the
 * postal code from track 3, and the expiry date, birth date and license number from track 2. Most
 * parsers add their field or call AddFailed, while ParseExpirationDate can return silently on a
 * bad month or year. An exception or a failed format check makes Parse return null.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
    [MagneticStripeParser("AAMVA DL/ID 2000", Priority = 1,
    Guid = "{ECD9C723-B41D-4CB7-B09F-F46B9DCC2C5B}")]
    sealed class AamvaStripe019_3T : AamvaStipeBase, IParser
    {
        #region SUBPARSER IMPLEMENTATION

        public ParserResult Parse(string normalizedText, string scannedText)
        {
            Init();

            try
            {
                // Greedy groups place the splits at the last '?' followed by ';' and the last '?'
                // followed by '%'.
                Match track = Regex.Match(
                    normalizedText,
                    @"^(%.+)\?(;.+)\?(%.+)$",
                    RegexOptions.Compiled);
                if (track.Success)
                {
                    _track1 = track.Groups[1].Value;
                    _track2 = track.Groups[2].Value;
                    _track3 = track.Groups[3].Value;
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
            catch (Exception ex)
            {
                Error(Debug.IndentLevel, ex);
                return null;
            }
        }
        #endregion

        #region ABSTRACTS

        protected override bool ValidateFormat(string[] tracks)
        {
            // Track 2 needs at least four characters for Substring(1, 3); a shorter one throws,
            // and the catch in Parse returns null.
            if (tracks[1][0] != ';') return false;
            if (tracks[1][1] != '6') return false;
            if (tracks[1].Substring(1, 3) != "636") return false;

            return true;
        }

        protected override void ParsePostalCode()
        {
            // Skips '%' and two characters, then takes 5 to 9 digits. Nine digits get a hyphen
            // after the fifth ("123456789" becomes "12345-6789"), while lengths 5 to 8 are kept as
            // read.
            Match field = Regex.Match(_track3, @"^%.{2}(?<postalcode>\d{5,9})");
            if (field.Success)
            {
                string postalcode = field.Groups["postalcode"].Value.Trim();
                if (!string.IsNullOrEmpty(postalcode))
                {
                    if (postalcode.Length == 9)
                        postalcode = postalcode.Insert(5, "-");

                    _fields.Add(AamvaFields.MailingPostalCode, postalcode);
                    return;
                }
            }
            AddFailed(AamvaFields.MailingPostalCode);
        }

        protected override void ParseExpirationDate()
        {
            // Track 2 layout: ';', six digits, '=', 1–13 digits and one non-digit separator. Then
            // come expiry YY and MM, four skipped birth-year digits, the birth month (ydd) and the
            // birth day (dd). For "2504" + "1990" + "0612" this gives eyy 25, emm 04, ydd 06 and
            // dd 12.
            Match field = Regex.Match(_track2, @"^;\d{6}=\d{1,13}[\D\W](\d{2})(\d{2})\d{4}(\d{2})(\d{2})");

            if (field.Success)
            {
                DateTime date;
                string eyy = field.Groups[1].Value;
                string emm = field.Groups[2].Value;
                string ydd = field.Groups[3].Value;
                string dd = field.Groups[4].Value;

                var m = int.Parse(emm);
                // A zero month, a zero year, or a month above 12 other than 77, 88 or 99 returns
                // without adding the field and without calling AddFailed.
                if (int.Parse(emm) == 0 || int.Parse(eyy) == 0 || (m > 12 && m != 77 && m != 88 && m != 99))
                    return;

                // The century is taken from the current clock: the first two digits of the current
                // year are prefixed to the two-digit expiry year.
                var year = DateTime.Now.Year / 100;
                eyy = year.ToString(CultureInfo.InvariantCulture) + eyy;
                switch (emm)
                {
                    case "77":
                        // Code 77 stores DateTime.MaxValue, which formats as 99991231.
                        _fields.Add(AamvaFields.ExpirationDate, DateTime.MaxValue.ToString("yyyyMMdd"));
                        return;
                    case "88":
                        {
                            // Code 88 joins the expiry year, the birth month and day 01, then
                            // adds one month if that parses.
                            var ym = eyy + ydd + "01";
                            if (DateTimeExtension.TryParseExact(ym, "yyyyMMdd", null, DateTimeStyles.None, out date))
                            {
                                date = date.AddMonths(1);

                                _fields.Add(AamvaFields.ExpirationDate, date.ToString("yyyyMMdd"));
                                return;
                            }
                            // A failed parse breaks out of the switch and reaches AddFailed below.
                            break;
                        }
                    case "99":
                        {
                            // Code 99 builds the expiry from the expiry year with the birth month
                            // and birth day.
                            dd = DateTimeExtension.ValidateDaysInMonth(eyy, ydd, dd);
                            var ymd = eyy + ydd + dd;

                            if (DateTimeExtension.TryParseExact(ymd, "yyyyMMdd", null, DateTimeStyles.None, out date))
                            {
                                _fields.Add(AamvaFields.ExpirationDate, date.ToString("yyyyMMdd"));
                                return;
                            }
                            break;
                        }
                    default:
                        {
                            // A normal month pairs the expiry year and month with the birth day,
                            // adjusted by ValidateDaysInMonth.
                            dd = DateTimeExtension.ValidateDaysInMonth(eyy, emm, dd);
                            if (DateTimeExtension.TryParseExact(eyy + emm + dd, "yyyyMMdd", null, DateTimeStyles.None, out date))
                            {
                                _fields.Add(AamvaFields.ExpirationDate, date.ToString("yyyyMMdd"));
                                return;
                            }
                            break;
                        }
                }
            }
            AddFailed(AamvaFields.ExpirationDate);
        }

        //parse YYYYMMDD format
        protected override void ParseBirthdate()
        {
            // Unlike the expiry pattern, this one needs a literal second '='. It skips the expiry
            // year, captures the expiry month and then reads the birth date as yyyyMMdd.
            Match field = Regex.Match(
                _track2,
                @"^;\d{6}=\d{1,13}=\d{2}(?<emm>\d{2})(?<yyyy>\d{4})(?<mm>\d{2})(?<dd>\d{2})");
            if (field.Success)
            {
                DateTime date;
                string yyyy = field.Groups["yyyy"].Value;
                string mm = field.Groups["mm"].Value;
                string emm = field.Groups["emm"].Value;
                // With no unnamed groups, the named groups are numbered 1 to 4 in order, so
                // Groups[4] is dd.
                string dd = field.Groups[4].Value;

                var ymd = yyyy + mm + dd;

                // A birth month above 12 is replaced by the expiry month when that one is valid;
                // for example, mm 13 with emm 04 gives month 04.
                if (int.Parse(mm) > 12 && int.Parse(emm) <= 12)
                    ymd = yyyy + emm + dd;

                if (DateTimeExtension.TryParseExact(ymd, "yyyyMMdd", null, DateTimeStyles.None, out date))
                {
                    _fields.Add(AamvaFields.Birthdate, date.ToString("yyyyMMdd"));
                    return;
                }
            }
            AddFailed(AamvaFields.Birthdate);
        }

        protected override void ParseLicenseNumber()
        {
            // The 1–13 digits after the first '=' are joined with up to five characters found 12
            // positions after the second '='; "=123456789=" plus 12 characters plus "01" gives
            // "12345678901".
            Match field = Regex.Match(_track2, @"^;\d{6}=(\d{1,13})=.{12}(\d{0,5})");

            if (field.Success)
            {
                string license = (field.Groups[1].Value + field.Groups[2].Value).Trim();
                if (!string.IsNullOrEmpty(license))
                {
                    _fields.Add(AamvaFields.LicenseNumber, license);
                    return;
                }
            }
            AddFailed(AamvaFields.LicenseNumber);
        }
        #endregion
    }
}
