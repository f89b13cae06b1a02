/*
 * Parses the three-line machine-readable zone of an enhanced driver's license into named fields.
 * Parse splits and validates the tracks, then calls one method per field. Each method matches a
 * fixed-position regular expression against one track: track 1 for type, country and document
 * number; track 2 for birth date, gender, expiry, nationality and state; track 3 for names. A
 * method adds to the base-class _fields only on a match. ParseType is the one step that throws
 * when its pattern fails, so a bad first character rejects the whole scan.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace SELVARIA.MRZ
{
    /// <summary>
    /// http://www.innovatrics.com/global/ident-mrz.php#Common_MRZ_formats
    /// http://en.wikipedia.org/wiki/Machine-readable_passport
    /// </summary>
    [MrzParser("Enhanced Drivers License", Priority = 1, Guid = "{8BC8A554-9719-4ED9-A457-C209E40F5A38}")]
    internal class MREDL : MRBase
    {

        /// <summary>
        /// Parse sets these from the first three split lines before any field method runs.
        /// </summary>
        protected string _track1;
        protected string _track2;
        protected string _track3;


        /// <summary>
        /// Invalid characters or fewer than three tracks give null before anything is added. Any
        /// later exception is logged through Error and also gives null.
        /// </summary>
        public override ParserResult Parse(string normalizedText, string scannedText)
        {
            try
            {
                var tracks = SplitTracks(scannedText);

                if (!CharactersValidator.IsValid(tracks)) return null;
                if (tracks.Length < 3) return null;

                this._fields.Add("DTYPE", "DL");
                _track1 = tracks[0];
                _track2 = tracks[1];
                _track3 = tracks[2];

                ParseType();
                ParseCountryCode();
                ParseDocumentNumber();
                ParseDataOfBirth();
                ParseGender();
                ParseExpirationDate();
                ParseNationality();
                ParseState();
                ParseName();

                var result = new IdentityCardPresenter(this._fields);
                return new ParserResult(result, _fields.Keys, new List<string>());
            }
            catch (Exception e)
            {
                Error(Debug.IndentLevel, e);
                return null;
            }
        }

        private void ParseState()
        {
            // Two uppercase letters at offsets 26-27 of track 2 become the jurisdiction code.
            Match m = Regex.Match(_track2, @"^.{26}(?<jc>[A-Z]{2})");
            if (m.Success)
            {
                var jc = m.Groups["jc"].Value.Replace("<", " ");
                _fields.Add(MrzFields.JC, jc);
            }
        }

        private void ParseName()
        {
            // Tries LAST<<FIRST<MIDDLE first, where the surname may keep '<' fillers. For example,
            // "DOE<<JOHN<PAUL<<" gives DOE, JOHN and PAUL.
            Match m = Regex.Match(_track3, @"^(?<ln>[A-Z0-9\<]+)\<\<(?<fn>[A-Z0-9]+)\<(?<mn>[A-Z0-9]*)");
            if (m.Success)
            {
                string lastName = m.Groups["ln"].Value;
                string firstName = m.Groups["fn"].Value;
                string middleName = m.Groups["mn"].Value;

                _fields.Add(MrzFields.LastName, lastName);
                _fields.Add(MrzFields.FirstName, firstName);
                _fields.Add(MrzFields.MiddleName, middleName);
            }
            else
            {
                // Fallback for single '<' separators; the first and middle names may come out
                // empty.
                m = Regex.Match(_track3, @"^(?<ln>[A-Z0-9]+)\<(?<fn>[A-Z0-9]*)\<(?<mn>[A-Z0-9]*)");
                if (m.Success)
                {
                    string lastName = m.Groups["ln"].Value;
                    string firstName = m.Groups["fn"].Value;
                    string middleName = m.Groups["mn"].Value;

                    _fields.Add(MrzFields.LastName, lastName);
                    _fields.Add(MrzFields.FirstName, firstName);
                    _fields.Add(MrzFields.MiddleName, middleName);

                }
            }
        }

        private void ParseNationality()
        {
            // Three characters at positions 15-17 of track 2, with '<' fillers turned into spaces.
            Match m = Regex.Match(_track2, @"^.{15}(?<cc>[\w\<]{3})");
            if (m.Success)
            {
                var cc = m.Groups["cc"].Value.Replace("<", " ");
                _fields.Add(MrzFields.Nationality, cc);
            }
        }

        private void ParseExpirationDate()
        {
            // Expiry is YYMMDD at offsets 8-13 of track 2 and always gets the century "20", so
            // year digits 31 become 2031.
            Match m = Regex.Match(_track2, @"^.{8}(?<yy>\d{2})(?<mm>\d{2})(?<dd>\d{2})");
            if (m.Success)
            {
                string yy = m.Groups["yy"].Value;
                string mm = m.Groups["mm"].Value;
                string dd = m.Groups["dd"].Value;
                string parsed = "20" + yy + mm + dd;
                _fields.Add(MrzFields.ExpirationDate, parsed);
            }
        }

        private void ParseGender()
        {
            // Reads offset 7 of track 2. A '<' filler trims to empty, so no gender is added.
            Match m = Regex.Match(_track2, @"^.{7}(?<gender>[FM\<])");
            if (m.Success)
            {
                var gender = m.Groups["gender"].Value.Trim(new char[] { '<' });
                if (!string.IsNullOrEmpty(gender))
                {
                    _fields.Add(MrzFields.Gender, gender);
                }
            }
        }

        private void ParseDataOfBirth()
        {
            // Birth date is YYMMDD at the start of track 2. The century is 1900 unless that makes
            // the holder older than 100 this year. With yy 05, 1905 is over 100 years back once
            // the current year passes 2005, so 2005 is used; yy 90 stays 1990.
            Match m = Regex.Match(_track2, @"^(?<yy>\d{2})(?<mm>\d{2})(?<dd>\d{2})");
            if (m.Success)
            {
                int yy = Int32.Parse(m.Groups["yy"].Value);
                string mm = m.Groups["mm"].Value;
                string dd = m.Groups["dd"].Value;

                int cc = 1900 + yy;
                int age = DateTime.Now.Year - cc;
                if (age > 100) cc = 2000 + yy;

                string parsed = cc + mm + dd;

                _fields.Add(MrzFields.DateOfBirth, parsed);
            }
        }

        /// <summary>
        /// "^.{5}(?<num>[\w\d\<]{9})(?<ctrl_num>[\<\d])"
        /// "^.{15}(?<ext_num>[\w\d]+)(?<ctrl_num>\d)\<*$"
        /// </summary>
        private void ParseDocumentNumber()
        {
            // ANSI D20xxxxxx9I9
            Match m = Regex.Match(_track1, @"^.{5}(?<num>[\w\d\<]{9})(?<ctrl_num>[\<\d])");
            // The number is nine characters at offsets 5-13 of track 1, with a check character at
            // 14. A '<' there means the number continues: characters from offset 15 up to a final
            // check digit before trailing fillers are appended. So "123456789", then "<", then
            // "0123<<<" gives "123456789012".
            if (m.Success)
            {
                string doc_num = m.Groups["num"].Value.Trim(new char[] { '<' });
                string ctr_num = m.Groups["ctrl_num"].Value;

                if (ctr_num == "<")
                {
                    m = Regex.Match(_track1, @"^.{15}(?<ext_num>[\w\d]*)(?<ctrl_num>\d)\<*$");
                    if (m.Success)
                    {
                        string doc_num_ext = m.Groups["ext_num"].Value.Trim(new char[] { '<' });
                        ctr_num = m.Groups["ctrl_num"].Value;
                        doc_num = doc_num + doc_num_ext;
                    }
                }
                _fields.Add(MrzFields.DocumentNumber, doc_num);
            }
        }

        private void ParseCountryCode()
        {
            // Reads offsets 2-4 of track 1 and turns '<' fillers into spaces.
            Match m = Regex.Match(_track1, @"^..(?<cc>[\w\<]{3})");
            if (m.Success)
            {
                var cc = m.Groups["cc"].Value.Replace("<", " ");
                _fields.Add(MrzFields.CountryCode, cc);
            }
        }

        private void ParseType()
        {
            Match m = Regex.Match(_track1, @"^(?<type>[ACI])(?<sub_type>[A-Z0-9\<])");
            if (m.Success)
            {
                string type = m.Groups["type"].Value;
                string sub_type = m.Groups["sub_type"].Value;

                _fields.Add(MrzFields.DocumentType, type + sub_type);
            }
            else
            {
                throw new ParserException("Invalid Type");
            }
        }
    }
}
