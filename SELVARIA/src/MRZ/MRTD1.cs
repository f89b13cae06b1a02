/*
 * Reads a three-line travel document MRZ from the raw scanned text and fills _fields by fixed
 * character positions. Parse first rejects input with disallowed characters or fewer than three
 * rows. It then runs the field extractors in turn over the stored tracks. ParseType is the only
 * extractor that rejects the document on a mismatch, making Parse return null; the others just
 * skip a field whose pattern fails.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SELVARIA.MRZ
{
	[MrzParser("Travel Document MRtd1",
		Priority = 1,
		Guid = "{8E4E5D76-B09B-4188-A4AD-AFED449B0721}")]
	class MRTD1 : MRBase
	{
		protected string _track1;
		protected string _track2;
		protected string _track3;

		public override ParserResult Parse(string normalizedText, string scannedText)
		{
			try
			{
				// The split uses scannedText, not normalizedText, and rows after the third are
				// ignored.
				var lines = MRBase.SplitTracks(scannedText);

				if (!CharactersValidator.IsValid(lines))
				{
					return null;
				}

				if (lines.Length < 3)
				{
					return null;
				}
				_fields.Add("DTYPE", "TD");
				_track1 = lines[0];
				_track2 = lines[1];
				_track3 = lines[2];

				ParseType();
				ParseCountryCode();
				ParseDocumentNumber();
				ParseDataOfBirth();
				ParseGender();
				ParseExpirationDate();
				ParseNationality();
				ParseName();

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
		/// The first pattern needs a double '&lt;' after the last name, which may itself hold
		/// single '&lt;' separators. For example, "SMITH&lt;JONES&lt;&lt;JOHN&lt;PAUL&lt;&lt;&lt;"
		/// gives last "SMITH&lt;JONES", first "JOHN" and middle "PAUL".
		/// </summary>
		private void ParseName()
		{
			// ^
			// (?'ln'[A-Z0-9\<]+) 
			var match = Regex.Match(_track3, @"^(?<ln>[A-Z0-9\<]+)" +
											 // <
											 @"\<" +
											 // <
											 @"\<" +
											 // (?<fn>[A-Z0-9]+)
											 @"(?<fn>[A-Z0-9]+)" +
											 // <
											 @"\<" +
											 // (?<mn>[A-Z0-9]*)
											 @"(?<mn>[A-Z0-9]*)");
			if (match.Success)
			{
				var ln = match.Groups["ln"].Value;
				var fn = match.Groups["fn"].Value;
				var mn = match.Groups["mn"].Value;

				_fields.Add(MrzFields.LastName, ln);
				_fields.Add(MrzFields.FirstName, fn);
				_fields.Add(MrzFields.MiddleName, mn);
				return;
			}

			// Multi Last names
			match = Regex.Match(_track3, @"^(?<ln>[A-Z0-9]+)" +
											 // <
											 @"\<" +
											 // (?<fn>[A-Z0-9]*)
											 @"(?<fn>[A-Z0-9]*)" +
											 // <
											 @"\<" +
											 // (?<mn>[A-Z0-9]*)
											 @"(?<mn>[A-Z0-9]*)");
			// This is the fallback for single '<' separators with no '<' inside the last name; for
			// example, "SMITH<JOHN<PAUL" gives SMITH, JOHN and PAUL. If neither pattern matches,
			// no name fields are added.
			if (match.Success)
			{
				var ln = match.Groups["ln"].Value;
				var fn = match.Groups["fn"].Value;
				var mn = match.Groups["mn"].Value;

				_fields.Add(MrzFields.LastName, ln);
				_fields.Add(MrzFields.FirstName, fn);
				_fields.Add(MrzFields.MiddleName, mn);
				return;
			}
		}

		/// <summary>
		/// Takes three characters after offset 15 of track 2 (positions 16–18), with '&lt;' filler
		/// turned into spaces.
		/// </summary>
		private void ParseNationality()
		{


			var match = Regex.Match(_track2, @"^" +
				// .{15} 
										 @".{15}" +
										 // (?<cc>[\w\<]{3})
										 @"(?<cc>[\w\<]{3})");
			if (match.Success)
			{
				var cc = match.Groups["cc"].Value.Replace("<", " ");
				_fields.Add(MrzFields.Nationality, cc);
			}
		}

		/// <summary>
		/// Takes six digits after offset 8 of track 2 as YYMMDD. For example, "301231" becomes
		/// "20301231".
		/// </summary>
		private void ParseExpirationDate()
		{
			var match = Regex.Match(_track2, @"^" +
				// .{8} 
											  @".{8}" +
											  // (?<yy>\d{2})(?<mm>\d{2})(?<dd>\d{2})
											  @"(?<yy>\d{2})(?<mm>\d{2})(?<dd>\d{2})");
			if (match.Success)
			{
				var yy = match.Groups["yy"].Value;
				var mm = match.Groups["mm"].Value;
				var dd = match.Groups["dd"].Value;

				// ¿Asumimos que todas las fechas de expicacion son posterior al año 2000?
				var year = "20" + yy;
				var date = year + mm + dd;
				_fields.Add(MrzFields.ExpirationDate, date);
			}
		}

		/// <summary>
		/// Reads position 8 of track 2. A '&lt;' filler trims to empty, so no Gender field is
		/// added.
		/// </summary>
		private void ParseGender()
		{
			var match = Regex.Match(_track2, @"^" +
				// .{7}
											  @".{7}" +
											  // (?<gender>[FM\<])
											  @"(?<gender>[FM\<])");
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
		/// The first six characters of track 2 are read as YYMMDD.
		/// </summary>
		private void ParseDataOfBirth()
		{
			// ^
			// (?'yy'\d{2})
			var match = Regex.Match(_track2, @"^" +
				//(?<yy>\d{2})
											  @"(?<yy>\d{2})" +
											  // (?<mm>\d{2})
											  @"(?<mm>\d{2})" +
											  // (?<dd>\d{2})
											  @"(?<dd>\d{2})");
			if (match.Success)
			{
				var yyI = int.Parse(match.Groups["yy"].Value);
				var mm = match.Groups["mm"].Value;
				var dd = match.Groups["dd"].Value;

				// ¿Asumimos que las personas que se emite una licencia para conducir, nunca superan los 100 años?
				var year = 1900 + yyI;
				// A 1900s year lying more than 100 years back is moved to the 2000s. Because year
				// is an int, year + mm + dd concatenates: 85, "03", "14" give "19850314" while
				// 1985 is within 100 years.
				if ((DateTime.Now.Year - year) > 100)
				{
					year = 2000 + yyI;
				}

				var date = year + mm + dd;
				_fields.Add(MrzFields.DateOfBirth, date);
			}
		}

		/// <summary>
		/// Nine characters after offset 5 of track 1 hold the number, with the check character at
		/// position 15; '&lt;' padding is trimmed from the number.
		/// </summary>
		private void ParseDocumentNumber()
		{
			// ^
			// (.{5})
			// (?<num>[\w\d\<]{9}) 
			var match = Regex.Match(_track1, @"^.{5}" +
				//(?<num>[\w\d\<]{9})
											  @"(?<num>[\w\d\<]{9})" +
											  //(?<ctrl_num>[\<\d])
											  @"(?<ctrl_num>[\<\d])");
			if (match.Success)
			{
				var num = match.Groups["num"].Value.Trim('<');
				var ctrlNum = match.Groups["ctrl_num"].Value;
				// A '<' check character means the number continues past position 15. The pattern
				// keeps the last digit before trailing '<' filler as the check digit and appends
				// the rest. For example, "AB1234567<8901<<<" after the first five characters gives
				// "AB1234567890". If the rest of the line does not fit, the nine-character part
				// stands alone.
				if (ctrlNum == "<")
				{
					match = Regex.Match(_track1, @"^.{15}" +
						// (?<ext_num>[\w\d]*)
												@"(?<ext_num>[\w\d]*)" +
												// (?<ctrl_num>\d)
												@"(?<ctrl_num>\d)" +
												// \<*$
												@"\<*$");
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

		/// <summary>
		/// Takes characters 3–5 of track 1, with '&lt;' filler turned into spaces.
		/// </summary>
		private void ParseCountryCode()
		{
			// ^
			var match = Regex.Match(_track1, @"^.." +
				//(?<cc>[\w\<]{3})
											@"(?<cc>[\w\<]{3})");
			if (match.Success)
			{
				var cc = match.Groups["cc"].Value.Replace("<", " ");
				_fields.Add(MrzFields.CountryCode, cc);
			}
		}

		/// <summary>
		/// The first character must be A, C or I, followed by one sub-type character. Otherwise the
		/// ParserException ends the parse with null.
		/// </summary>
		private void ParseType()
		{
			// ^
			// (?<type>[ACI])(?<sub_type>[A-Z0-9\<])
			var match = Regex.Match(_track1, @"^" +
				//(?<type>[ACI])
										  @"(?<type>[ACI])" +
										  //(?<sub_type>[A-Z0-9\<])
										  @"(?<sub_type>[A-Z0-9\<])");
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
