/*
 * Reads a two-line machine readable travel document from scanned text. Parse splits and checks the
 * rows and keeps the first two as tracks. Each later step matches a regex at a fixed offset in one
 * track and adds a field to the shared _fields dictionary. ParseType runs first and throws unless
 * line one starts with A, C or I. The catch turns that, or a duplicate key on Add, into a null
 * result, and a step whose pattern does not match adds nothing.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SELVARIA.MRZ
{
	[MrzParser("Travel Document MRtd2",
		Priority = 1,
		Guid = "{5EE92129-8405-42C2-A638-B35A1E9E40A4}")]
	class MRTD2 : MRBase
	{
		protected string _track1;
		protected string _track2;
		/// <summary>
		/// The field offsets follow the two-line layout, with the name on line one and the numbers
		/// and dates on line two.
		/// </summary>
		public override ParserResult Parse(string normalizedText, string scannedText)
		{
			try
			{
				var lines = MRBase.SplitTracks(scannedText);
				if (!CharactersValidator.IsValid(lines))
				{
					return null;
				}
				// Rows after the second are ignored; a scan with fewer than two rows is rejected.
				if (lines.Length < 2)
				{
					return null;
				}
				_track1 = lines[0];
				_track2 = lines[1];
				_fields.Add("DTYPE", "TD");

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
			catch (Exception ex)
			{
				Error(System.Diagnostics.Debug.IndentLevel, ex);
				return null;
			}
		}

		/// <summary>
		/// The first pattern needs "&lt;&lt;" between the surname and the given name; because the
		/// surname group is greedy, the match ends at the last "&lt;&lt;" that is followed by a
		/// given name and a '&lt;'.
		/// </summary>
		private void ParseName()
		{
			// ^.{5}(?'ln'[A-Z0-9\<]+)\<\<(?'fn'[A-Z0-9]+)\<(?'mn'[A-Z0-9\<]*)
			var match = Regex.Match(_track1, @"^.{5}" +
				//(?<ln>[A-Z0-9\<]+) 
											 @"(?<ln>[A-Z0-9\<]+)" +
											 //\<\<
											 @"\<\<" +
											 //(?<fn>[A-Z0-9]+)
											 @"(?<fn>[A-Z0-9]+)" +
											 //\<
											 @"\<" +
											 //(?<mn>[A-Z0-9\<]*)
											 @"(?<mn>[A-Z0-9\<]*)");
			if (match.Success)
			{
				// Fillers inside the surname become spaces, so "DE<LA<CRUZ" is returned as "DE LA
				// CRUZ".
				var ln = match.Groups["ln"].Value.Replace("<", " ");
				var fn = match.Groups["fn"].Value;
				// For "I<UTOSMITH<<JOHN<PAUL<<<<" this gives ln "SMITH", fn "JOHN", and mn
				// "PAUL<<<<", which is trimmed to "PAUL".
				var mn = match.Groups["mn"].Value.Trim('<').Replace("<", " ");

				_fields.Add(MrzFields.LastName, ln);
				_fields.Add(MrzFields.FirstName, fn);
				_fields.Add(MrzFields.MiddleName, mn);
				return;
			}

			// Multi Last names
			match = Regex.Match(_track1, @"^.{5}" +
				//(?<ln>[A-Z0-9]+) 
											 @"(?<ln>[A-Z0-9]+)" +
											 //\<
											 @"\<" +
											 //(?<fn>[A-Z0-9]*)
											 @"(?<fn>[A-Z0-9]*)" +
											 //\<
											 @"\<" +
											 //(?<mn>[A-Z0-9]*)
											 @"(?<mn>[A-Z0-9]*)");
			// This fallback takes a surname of letters and digits followed by single '<'
			// separators, and the given and middle names may be empty.
			if (match.Success)
			{
				var ln = match.Groups["ln"].Value.Replace("<", " ");
				var fn = match.Groups["fn"].Value;
				var mn = match.Groups["mn"].Value.Trim('<').Replace("<", " ");

				_fields.Add(MrzFields.LastName, ln);
				_fields.Add(MrzFields.FirstName, fn);
				_fields.Add(MrzFields.MiddleName, mn);
				return;
			}
		}

		/// <summary>
		/// Nationality is the three characters from index 10 of line two, with fillers turned into
		/// spaces, so "D&lt;&lt;" becomes "D  ".
		/// </summary>
		private void ParseNationality()
		{
			// ^.{10}(?<cc>[\w\<]{3})
			var match = Regex.Match(_track2, @"^.{10}(?<cc>[\w\<]{3})");
			if (match.Success)
			{
				var cc = match.Groups["cc"].Value.Replace("<", " ");
				_fields.Add(MrzFields.Nationality, cc);
			}
		}

		/// <summary>
		/// The year is always placed in the 2000s, so "301231" at index 21 gives "20301231".
		/// </summary>
		private void ParseExpirationDate()
		{
			// ^.{21}(?<yy>\d{2})(?<mm>\d{2})(?<dd>\d{2})
			var match = Regex.Match(_track2, @"^.{21}(?<yy>\d{2})(?<mm>\d{2})(?<dd>\d{2})");
			if (match.Success)
			{
				var yy = match.Groups["yy"].Value;
				var mm = match.Groups["mm"].Value;
				var dd = match.Groups["dd"].Value;

				var year = "20" + yy;
				var date = year + mm + dd;
				_fields.Add(MrzFields.ExpirationDate, date);
			}
		}

		/// <summary>
		/// A '&lt;' at index 20 means no sex is given, and then no Gender field is added.
		/// </summary>
		private void ParseGender()
		{
			// (?<gender>[FM\<])
			var match = Regex.Match(_track2, @"^.{20}(?<gender>[FM\<])");
			if (match.Success)
			{
				var gender = match.Groups["gender"].Value.Trim('<');
				if (!string.IsNullOrEmpty(gender))
				{
					_fields.Add(MrzFields.Gender, gender);
				}
			}
		}

		/// <summary>
		/// For "850101" at index 13 the year is 1985 and the date is "19850101"; a 1900s year more
		/// than 100 years before the current year moves to the 2000s.
		/// </summary>
		private void ParseDataOfBirth()
		{
			// ^.{13}(?<yy>\d{2})(?<mm>\d{2})(?<dd>\d{2})
			var match = Regex.Match(_track2, @"^.{13}(?<yy>\d{2})(?<mm>\d{2})(?<dd>\d{2})");
			if (match.Success)
			{
				var yyI = int.Parse(match.Groups["yy"].Value);
				var mm = match.Groups["mm"].Value;
				var dd = match.Groups["dd"].Value;

				// ¿Asumimos que las personas que se emite una licencia para conducir, nunca superan los 100 años?
				var year = 1900 + yyI;
				if ((DateTime.Now.Year - year) > 100)
				{
					year = 2000 + yyI;
				}

				var date = year + mm + dd;
				_fields.Add(MrzFields.DateOfBirth, date);
			}
		}

		/// <summary>
		/// The number is the first nine characters of line two with trailing fillers trimmed,
		/// followed by one check character.
		/// </summary>
		private void ParseDocumentNumber()
		{
			// (?<num>[\w\d\<]{9}) 
			// (?<ctrl_num>[\<\d])
			var match = Regex.Match(_track2, @"^(?<num>[\w\d\<]{9})" +
												// (?<ctrl_num>[\<\d])
												@"(?<ctrl_num>[\<\d])");
			if (match.Success)
			{
				var num = match.Groups["num"].Value.Trim('<');
				var ctrlNum = match.Groups["ctrl_num"].Value;
				// The extension is read from the optional data of line two, from index 28.
				if (ctrlNum == "<")
				{
					// The greedy group backtracks so that the last digit goes to ctrl_num: for
					// "XY7<<" ext is "XY", and the number becomes num plus "XY".
					match = Regex.Match(_track2, @"^.{28}" +
						// (?<ext_num>[\w\d]*)
												@"(?<ext_num>[\w\d]*)" +
												// (?<ctrl_num>\d)
												@"(?<ctrl_num>\d)" +
												// \<*
												@"\<*");
					if (match.Success)
					{
						var ext = match.Groups["ext_num"].Value.Trim('<');
						ctrlNum = match.Groups["ctrl_num"].Value;
						num = num + ext;
					}
				}

				_fields.Add(MrzFields.DocumentNumber, num);
			}
		}

		private void ParseCountryCode()
		{
			// ^.{2}(?<cc>[\w\<]{3})
			var match = Regex.Match(_track1, @"^..(?<cc>[\w\<]{3})");
			if (match.Success)
			{
				var cc = match.Groups["cc"].Value.Replace("<", " ");
				_fields.Add(MrzFields.CountryCode, cc);
			}
		}

		private void ParseType()
		{
			// ^
			// (?<type>[ACI])(?<sub_type>[A-Z0-9\<]
			var match = Regex.Match(_track1, @"^(?<type>[ACI])(?<sub_type>[A-Z0-9\<])");
			if (match.Success)
			{
				var type = match.Groups["type"].Value;
				var subType = match.Groups["sub_type"].Value;

				_fields.Add(MrzFields.DocumentType, type + subType);
				return;
			}
			throw new ParserException("Invalid Type");
		}
	}
}
