using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;


namespace SELVARIA.MRZ
{
	[MrzParser("Machine Readable Passport", Priority = 1, Guid = "{1BB011C0-B872-46D7-927F-CC04E55A77CA}")]
	class MRPassport : MRBase
	{
		protected string _track1;
		protected string _track2;

		public override ParserResult Parse(string normalizedText, string scannedText)
		{
			try
			{
				var tracks = SplitTracks(scannedText);
				if (!CharactersValidator.IsValid(tracks)) return null;

				if (tracks.Length < 2) return null;
				_track1 = tracks[0];
				_track2 = tracks[1];

				_fields.Add("DTYPE", "PASSPORT");

				ParseType();
				ParseCountryCode();
				ParseName();
				ParseDocumentNumber();
				ParseDataOfBirth();
				ParseGender();
				ParseExpirationDate();
				ParseNationality();

				IdentityCardPresenter idc = new IdentityCardPresenter(_fields);

				return new ParserResult(idc, _fields.Keys, new List<string>());//no bad fields
			}
			catch (Exception e)
			{
				Error(System.Diagnostics.Debug.IndentLevel, e);
				return null;
			}
		}

		void ParseName()
		{
			// Expects two type characters and a three-letter country, then the surname, '<<', the
			// first given name, '<' and the rest. 'P<XYZDOE<<JANE<ANN<<<' gives DOE, JANE and ANN,
			// and fillers inside names become spaces.
			var rx_vizFields = new Regex(@"^.{5}(?<ln>[A-Z0-9\<]+)\<\<(?<fn>[A-Z0-9]+)\<(?<mn>[A-Z0-9\<]*)");
			var m = rx_vizFields.Match(_track1);
			if (m.Success)
			{
				var ln = m.Groups["ln"].Value.Replace("<", " ");
				var fn = m.Groups["fn"].Value;
				var mn = m.Groups["mn"].Value.Trim(new[] { '<' }).Replace("<", " ");
				_fields.Add(MrzFields.LastName, ln);
				_fields.Add(MrzFields.FirstName, fn);
				_fields.Add(MrzFields.MiddleName, mn);
				return;
			}

			// Fallback when no '<<' fits: single fillers separate the surname, first name and
			// middle name.
			rx_vizFields = new Regex(@"^.{5}(?<ln>[A-Z0-9]+)\<(?<fn>[A-Z0-9]*)\<(?<mn>[A-Z0-9]*)");
			m = rx_vizFields.Match(_track1);
			if (m.Success)
			{
				var ln = m.Groups["ln"].Value.Replace("<", " ");
				var fn = m.Groups["fn"].Value;
				var mn = m.Groups["mn"].Value.Trim(new[] { '<' }).Replace("<", " ");
				_fields.Add(MrzFields.LastName, ln);
				_fields.Add(MrzFields.FirstName, fn);
				_fields.Add(MrzFields.MiddleName, mn);
			}
		}

		void ParseNationality()
		{
			var rx_vizFields = new Regex(@"^.{10}(?<cc>[\w\<]{3})");
			var m = rx_vizFields.Match(_track2);
			if (m.Success)
			{
				var cc = m.Groups["cc"].Value.Replace("<", " ");
				_fields.Add(MrzFields.Nationality, cc);
			}
		}

		void ParseExpirationDate()
		{
			// The year is always prefixed with 20, so 301231 becomes 20301231.
			var rx_vizFields = new Regex(@"^.{21}(?<yy>\d{2})(?<mm>\d{2})(?<dd>\d{2})");
			var m = rx_vizFields.Match(_track2);
			if (m.Success)
			{
				var yy = m.Groups["yy"].Value;
				var mm = m.Groups["mm"].Value;
				var dd = m.Groups["dd"].Value;
				var pairs = "20" + yy + mm + dd;
				_fields.Add(MrzFields.ExpirationDate, pairs);
			}
		}

		void ParseGender()
		{
			var rx = new Regex(@"^.{20}(?<gender>[FM\<])");
			var m = rx.Match(_track2);
			if (m.Success)
			{
				var gender = m.Groups["gender"].Value.Trim(new[] { '<' });
				if (!string.IsNullOrEmpty(gender))
					_fields.Add(MrzFields.Gender, gender);
			}
		}

		void ParseDataOfBirth()
		{
			// Birth date is characters 13–18. The year 19yy is used unless more than 100 years
			// have passed since it. With a current year of 2030, yy 10 gives 1910, which is 120
			// years back, so 2010 is used; yy 85 stays 1985.
			var rx_vizFields = new Regex(@"^.{13}(?<yy>\d{2})(?<mm>\d{2})(?<dd>\d{2})");
			var m = rx_vizFields.Match(_track2);
			if (m.Success)
			{
				var yearLow = Int32.Parse(m.Groups["yy"].Value);
				var mm = m.Groups["mm"].Value;
				var dd = m.Groups["dd"].Value;
				var year = (DateTime.Now.Year - (1900 + yearLow)) > 100 ? 2000 + yearLow : 1900 + yearLow;
				var pairs = year + mm + dd;
				_fields.Add(MrzFields.DateOfBirth, pairs);
			}
		}

		void ParseDocumentNumber()
		{
			// The number is characters 0–8 with '<' trimmed from both ends, followed by the check
			// character at 9.
			var rx_docNum = new Regex(@"^(?<num>[\w\d\<]{9})(?<ctrl_num>[\<\d])");
			var m = rx_docNum.Match(_track2);
			if (m.Success)
			{
				var num = m.Groups["num"].Value.Trim(new[] { '<' });
				var ctrl_num = m.Groups["ctrl_num"].Value;

				// A '<' in the check-digit position means the number continues in the optional data
				// of the second line from index 28; the part found there is added to the number.
				if (ctrl_num == "<")
				{
					// Example: number 'AB1234567' with check '<' and '7341<<' from index 28 gives
					// ext_num '734', since the last digit is taken as the check. The result is
					// 'AB1234567734'.
					var rx_docNumExt = new Regex(@"^.{28}(?<ext_num>[\w\d]*)(?<ctrl_num>\d)\<*");
					m = rx_docNumExt.Match(_track2);
					if (m.Success)
					{
						var ext_num = m.Groups["ext_num"].Value.Trim(new[] { '<' });
						ctrl_num = m.Groups["ctrl_num"].Value;
						num += ext_num;
					}
				}

				_fields.Add(MrzFields.DocumentNumber, num);
			}
		}

		void ParseCountryCode()
		{
			var rx_country = new Regex(@"^..(?<cc>[\w\<]{3})");
			var m = rx_country.Match(_track1);
			if (m.Success)
			{
				var cc = m.Groups["cc"].Value.Replace("<", " ");
				_fields.Add(MrzFields.CountryCode, cc);
			}
		}

		void ParseType()
		{
			var rx_type = new Regex(@"^(?<type>[P])(?<sub_type>[A-Z0-9\<])");
			var m = rx_type.Match(_track1);
			if (m.Success)
			{
				var Type = m.Groups["type"].Value;
				var sub_type = m.Groups["sub_type"].Value;
				_fields.Add(MrzFields.DocumentType, Type + sub_type);
			}
			else
				throw new ParserException("Invalid Type");
		}
	}
}
