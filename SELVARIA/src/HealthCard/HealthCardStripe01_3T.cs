/*
 * Parses a three-track magnetic-stripe health card using the state and helpers of AamvaStipeBase.
 * Parse splits the normalized text into three tracks and requires track 1 to start with %B and a
 * digit. It then runs each field parser, and all of the parsers in this class read only track 1 at
 * fixed character offsets. Most parsers either add their field or call AddFailed, so one bad field
 * does not stop the rest. ParseExpirationDate can instead return silently on an impossible month
 * or year. Only an exception or a failed format check makes Parse return null.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SELVARIA.HealthCard
{
    [HealthCardParser("Health Card", Priority = 1,
    Guid = "{388C5B41-3587-49DA-AFE3-FC24B2EBBDFB}")]
    sealed class HealthCardStripe01_3T : MagneticStripe.AamvaStipeBase, IParser
    {
        #region SUBPARSER IMPLEMENTATION

        public ParserResult Parse(string normalizedText, string scannedText)
        {
            // Init runs before anything else, so each scan starts from the base class's initial
            // state.
            Init();

            try
            {
                // The tracks are split at '?' followed by ';'. For example, "%Ba?;b?;c?" gives
                // "%Ba", ";b" and ";c?", so track 3 keeps its trailing '?'. IgnoreCase also
                // accepts a lowercase "%b".
                Match track = Regex.Match(
                    normalizedText,
                    @"^(%B.+)\?(;.+)\?(;.+)$",
                    RegexOptions.Compiled | RegexOptions.IgnoreCase);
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
                ParseBirthdate();
                ParseIIN();
                ParseExpirationDate();
                ParseIssueDate();

                return CreateResult();
            }
            catch (Exception ex)
            {
                Error(Debug.IndentLevel, ex);
                return null;
            }
        }
        #endregion

        protected override bool ValidateFormat(string[] tracks)
        {
            // Only the first track is checked: it must begin with %B followed by a digit.
            Match track = Regex.Match(tracks[0], @"^%B\d");
            return track.Success;
        }

        protected override void ParseLicenseNumber()
        {
            // After %B, six characters are skipped and the next ten are taken and trimmed;
            // "%B123456ABCDEFGHIJ^" yields "ABCDEFGHIJ".
            Match field = Regex.Match(_track1, @"%B.{6}(?<lic>.{10})", RegexOptions.IgnoreCase);

            if (field.Success)
            {
                string license = field.Groups["lic"].Value.Trim();
                if (!string.IsNullOrEmpty(license))
                {
                    _fields.Add("LicenseNumber", license);
                    return;
                }
            }
            AddFailed(AamvaFields.LicenseNumber);
        }

        protected override void ParseName()
        {
            // The name starts after 16 characters and a '^' and is 1–26 characters from the
            // allowed set; each '/' is stored as '$'.
            Match field = Regex.Match(_track1, @"%B.{16}\^(?<name>[-a-zA-Z0-9,\$\s'\./]{1,26})\^", RegexOptions.IgnoreCase);

            if (field.Success)
            {
                string name = field.Groups["name"].Value.Trim();
                if (!string.IsNullOrEmpty(name))
                {
                    _fields.Add(AamvaFields.Name, name.Replace("/", "$"));
                    return;
                }
            }
            AddFailed(AamvaFields.Name);
        }

        protected override void ParseExpirationDate()
        {
            // After the name come an expiry year and month (YYMM), a literal 799, one sex digit
            // and a birth date as yyyyMMdd; "^2703799119850412" gives expiry 27/03, sex 1 and
            // birth 19850412.
            Match field = Regex.Match(
                _track1,
                @"%B.{16}\^(?<name>[-a-zA-Z0-9,\$\s'\./]{1,26})\^(?<eyy>\d{2})(?<emm>\d{2})799(?<sex>\d)(?<yyyy>\d{4})(?<mm>\d{2})(?<dd>\d{2}).*?",
                RegexOptions.IgnoreCase);

            if (field.Success)
            {
                DateTime date;
                string eyy = field.Groups["eyy"].Value;
                string emm = field.Groups["emm"].Value;
                string dd = field.Groups["dd"].Value;

                // A zero month, a zero year or a month above 12 returns without adding the field
                // and without calling AddFailed.
                if (int.Parse(emm) == 0 || int.Parse(eyy) == 0 || int.Parse(emm) > 12)
                    return;

                // Two-digit years above 30 get 19 and the rest get 20, so 31 becomes 1931 and 27
                // becomes 2027.
                var pre = int.Parse(eyy) > 30 ? "19" : "20";
                eyy = pre + eyy;

                // The day passed in is the birth-date day group, checked against the expiry year
                // and month by ValidateDaysInMonth.
                dd = DateTimeExtension.ValidateDaysInMonth(eyy, emm, dd);

                if (DateTimeExtension.TryParseExact(
                    eyy + emm + dd,
                    "yyyyMMdd",
                    null,
                    DateTimeStyles.None,
                    out date))
                {
                    _fields.Add(AamvaFields.ExpirationDate, date.ToString("yyyyMMdd"));
                    return;
                }
            }
            AddFailed(AamvaFields.ExpirationDate);
        }

        //parse YYYYMMDD format exclusively
        protected override void ParseBirthdate()
        {
            // Unlike the expiry pattern, this one allows any number of '^' before the name and is
            // case-sensitive; the four-digit birth year is used as written.
            Match field = Regex.Match(
                _track1,
                @"%B.{16}\^*(?<name>[-a-zA-Z0-9,\$\s'\./]{1,26})\^(?<eyy>\d{2})(?<emm>\d{2})799(?<sex>\d)(?<yyyy>\d{4})(?<mm>\d{2})(?<dd>\d{2}).*?");

            if (field.Success)
            {
                DateTime date;
                string yyyy = field.Groups["yyyy"].Value;
                string mm = field.Groups["mm"].Value;
                string dd = field.Groups["dd"].Value;

                if (DateTimeExtension.TryParseExact(
                    yyyy + mm + dd,
                    "yyyyMMdd",
                    null,
                    DateTimeStyles.None,
                    out date))
                {
                    _fields.Add(AamvaFields.Birthdate, date.ToString("yyyyMMdd"));
                    return;
                }
            }
            AddFailed(AamvaFields.Birthdate);
        }

        protected override void ParseGender()
        {
            Match field = Regex.Match(
                _track1,
                @"%B.{16}\^*(?<name>[-a-zA-Z0-9,\$\s'\./]{1,26})\^(?<eyy>\d{2})(?<emm>\d{2})799(?<sex>\d)(?<yyyy>\d{4})(?<mm>\d{2})(?<dd>\d{2}).*?");

            if (field.Success)
            {
                // The sex group is one digit and is stored as that digit, without mapping.
                string sex = field.Groups["sex"].Value;
                if (!string.IsNullOrEmpty(sex))
                {
                    _fields.Add(AamvaFields.Gender, sex);
                    return;
                }
            }
            AddFailed(AamvaFields.Gender);
        }

        private void ParseIssueDate()
        {
            // The issue date is read as YYMMDD after skipping seven characters that follow the
            // birth date.
            Match field = Regex.Match(
                _track1,
                @"%B.{16}\^*(?<name>[-a-zA-Z0-9,\$\s'\./]{1,26})\^(?<eyy>\d{2})(?<emm>\d{2})799(?<sex>\d)(?<yyyy>\d{4})(?<mm>\d{2})(?<dd>\d{2}).{7}(?<iyy>\d{2})(?<imm>\d{2})(?<idd>\d{2})");

            if (field.Success)
            {
                DateTime date;
                string iyy = field.Groups["iyy"].Value;
                string imm = field.Groups["imm"].Value;
                string idd = field.Groups["idd"].Value;

                // The same 30 pivot applies as for the expiry year, but the day is not passed
                // through ValidateDaysInMonth first.
                var pre = int.Parse(iyy) > 30 ? "19" : "20";
                iyy = pre + iyy;

                if (DateTimeExtension.TryParseExact(
                    iyy + imm + idd,
                    "yyyyMMdd",
                    null,
                    DateTimeStyles.None,
                    out date))
                {
                    _fields.Add(AamvaFields.IssueDate, date.ToString("yyyyMMdd"));
                    return;
                }
            }
            AddFailed(AamvaFields.IssueDate);
        }
    }
}
