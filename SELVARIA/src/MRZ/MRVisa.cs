using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace SELVARIA.MRZ
{
    [MrzParser("Machine Readable Passport", Priority = 1, Guid = "{277A8641-F69D-44B7-B028-96563DBFDBA4}")]
    internal class MRVisa : MRBase
    {
        protected string _track1;
        protected string _track2;

        public override ParserResult Parse(string normalizedText, string scannedText)
        {
            try
            {
                string[] parts = MRBase.SplitTracks(scannedText);
                if (!CharactersValidator.IsValid(parts))
                    return null;

                if (parts.Length < 2)
                    return null;

                _track1 = parts[0];
                _track2 = parts[1];

                _fields.Add("DTYPE", "VISA");
                ParseType();
                ParseCountryCode();
                ParseName();
                ParseDocumentNumber();
                ParseDataOfBirth();
                ParseGender();
                ParseExpirationDate();
                ParseNationality();

                var presenter = new IdentityCardPresenter(_fields);
                return new ParserResult(presenter, _fields.Keys, new List<string>());
            }
            catch (Exception exc)
            {
                Error(Debug.IndentLevel, exc);
                return null;
            }
        }

        private void ParseName()
        {
            Match match = Regex.Match(_track1, @"^.{5}(?<ln>[A-Z0-9\<]+)\<\<(?<fn>[A-Z0-9]+)\<(?<mn>[A-Z0-9\<]*)");
            if (match.Success)
            {
                string ln = match.Groups["ln"].Value.Replace("<", " ");
                string fn = match.Groups["fn"].Value;
                string mn = match.Groups["mn"].Value.Trim('<').Replace("<", " ");

                _fields.Add(MrzFields.LastName, ln);
                _fields.Add(MrzFields.FirstName, fn);
                _fields.Add(MrzFields.MiddleName, mn);
            }
            else
            {
                // Fallback for names split by single '<' characters only. Here the surname cannot
                // contain '<', and the given name may be empty. If neither pattern matches, no
                // name fields are added.
                match = Regex.Match(_track1, @"^.{5}(?<ln>[A-Z0-9]+)\<(?<fn>[A-Z0-9]*)\<(?<mn>[A-Z0-9]*)");
                if (match.Success)
                {
                    string ln = match.Groups["ln"].Value.Replace("<", " ");
                    string fn = match.Groups["fn"].Value;
                    string mn = match.Groups["mn"].Value.Trim('<').Replace("<", " ");

                    _fields.Add(MrzFields.LastName, ln);
                    _fields.Add(MrzFields.FirstName, fn);
                    _fields.Add(MrzFields.MiddleName, mn);
                }
            }
        }

        private void ParseNationality()
        {
            Match match = Regex.Match(_track2, @"^.{10}(?<cc>[\w\<]{3})");
            if (match.Success)
            {
                string cc = match.Groups["cc"].Value.Replace("<", " ");
                _fields.Add(MrzFields.Nationality, cc);
            }
        }

        private void ParseExpirationDate()
        {
            // Expiry is columns 21-26 as YYMMDD and is always placed in the 2000s, so "301231"
            // becomes "20301231".
            Match match = Regex.Match(_track2, @"^.{21}(?<yy>\d{2})(?<mm>\d{2})(?<dd>\d{2})");
            if (match.Success)
            {
                string yy = match.Groups["yy"].Value;
                string mm = match.Groups["mm"].Value;
                string dd = match.Groups["dd"].Value;

                string dt = "20" + yy + mm + dd;

                _fields.Add(MrzFields.ExpirationDate, dt);
            }
        }

        private void ParseGender()
        {
            // Column 20. A '<' filler trims to empty, so no gender is stored.
            Match match = Regex.Match(_track2, @"^.{20}(?<gender>[FM\<])");
            if (match.Success)
            {
                string gender = match.Groups["gender"].Value.Trim('<');
                if (!String.IsNullOrEmpty(gender))
                {
                    _fields.Add(MrzFields.Gender, gender);
                }
            }
        }

        private void ParseDataOfBirth()
        {
            // Birth date is columns 13-18. The century is 1900 unless that places the year more
            // than 100 years before DateTime.Now.Year. For example, yy 15 gives 1915 while the
            // current year is at most 2015, and 2015 after that.
            Match match = Regex.Match(_track2, @"^.{13}(?<yy>\d{2})(?<mm>\d{2})(?<dd>\d{2})");
            if (match.Success)
            {
                int yy = Int32.Parse(match.Groups["yy"].Value);
                string mm = match.Groups["mm"].Value;
                string dd = match.Groups["dd"].Value;

                int rightyear = 1900 + yy;
                if (DateTime.Now.Year - rightyear > 100)
                {
                    rightyear = 2000 + yy;
                }

                // rightyear is an int, so this concatenates its digits with the month and day
                // strings: 1985, "07" and "14" give "19850714".
                string dob = rightyear + mm + dd;

                _fields.Add(MrzFields.DateOfBirth, dob);
            }
        }

        private void ParseDocumentNumber()
        {
            // Columns 0-8 are the number and column 9 its check digit. A '<' in column 9 means the
            // number continues later in the line.
            Match match = Regex.Match(_track2, @"^(?<num>[\w\d\<]{9})(?<ctrl_num>[\<\d])");
            if (match.Success)
            {
                string num = match.Groups["num"].Value.Trim('<');
                string ctrl = match.Groups["ctrl_num"].Value;
                if (ctrl == "<")
                {
                    // The extra digits are taken from column 28 of track 2 up to the last digit
                    // before the trailing '<' filler.
                    match = Regex.Match(_track2, @"^.{28}(?<ext_num>[\w\d]*)(?<ctrl_num>\d)\<*$");
                    if (match.Success)
                    {
                        // If the text from column 28 is "12345<<", the number gains "1234", and
                        // the final digit 5 is treated as the check digit.
                        string ext_num = match.Groups["ext_num"].Value.Trim('<');
                        ctrl = match.Groups["ctrl_num"].Value;

                        num = num + ext_num;
                    }
                }

                _fields.Add(MrzFields.DocumentNumber, num);
            }
        }

        private void ParseCountryCode()
        {
            Match match = Regex.Match(_track1, @"^..(?<cc>[\w\<]{3})");
            if (match.Success)
            {
                string cc = match.Groups["cc"].Value.Replace("<", " ");
                _fields.Add(MrzFields.CountryCode, cc);
            }
        }

        private void ParseType()
        {
            // Only a line starting with 'V' and one more allowed character is accepted; the two
            // are stored together, e.g. "V<".
            Match match = Regex.Match(_track1, @"^(?<type>[V])(?<sub_type>[A-Z0-9\<])");
            if (match.Success)
            {
                string type = match.Groups["type"].Value;
                string sub_type = match.Groups["sub_type"].Value;

                _fields.Add(MrzFields.DocumentType, type + sub_type);
            }
            else
            {
                throw new ParserException("Invalid Type");
            }
        }
    }   // ~class MRVisa
}
