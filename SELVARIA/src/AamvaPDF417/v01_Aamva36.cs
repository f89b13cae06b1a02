/*
 * Parses a header variant marked 'AAMVA36' that has no record separator and a one-digit version.
 * ParseHeader requires '@' and the 'AAMVA36' marker. The base CreateDictionary and ParseFields
 * then fill _fields from the 2D01 resource maps. Any exception makes Parse return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SELVARIA.Properties;

namespace SELVARIA.AamvaPDF417
{
	[AamvaPDF417Parser("NON STANDARD PARTIALLY BASED ON AAMVA DL/ID 2000", Priority = 3, Guid = "{B54100D6-2B35-40c1-9E71-9214958CD695}")]
	internal sealed class V01_Aamva36 : AamvaBase, IParser
	{
		#region private methods

		/// <summary>
		/// Unlike the 2003 and 2005 parsers, the second column is the key and the first is the
		/// field name, so a line 'Name&lt;TAB&gt;ABC' maps ABC to Name.
		/// </summary>
		private static Dictionary<string, string> DataElementMap(string list)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			string[] records = list.Split(new[] { '\n' });

			foreach (string record in records)
			{
				if (!string.IsNullOrEmpty(record))
				{
					string[] tmp = record.Split(new[] { '\t' });
					dictionary.Add(tmp[1], tmp[0]);
				}
			}

			return dictionary;
		}

		Dictionary<string, string> mandatory = DataElementMap(Resources.Aamva2D01MandatoryElements);
		Dictionary<string, string> optional = DataElementMap(Resources.Aamva2D01OptionalElements);
		#endregion

		public ParserResult Parse(string normalizedText, string scannedText)
		{
			_fields = new Dictionary<string, string>();
			_failed = new List<string>();
			fields_desc = new Dictionary<string, string>();
			found_bar_codes = new Dictionary<string, string>();
			_fields.Add("SPEC", "NON STANDARD PARTIALLY BASED ON AAMVA DL/ID 2000");

			source = normalizedText;

			int indent_level = Debug.IndentLevel;
			try
			{
				Debug.IndentLevel++;
				ParseHeader();
				Debug.IndentLevel--;

				CreateDictionary();

				Debug.IndentLevel++;
				ParseFields(mandatory, true);
				Debug.IndentLevel--;

				Debug.IndentLevel++;
				ParseFields(optional, false);
				Debug.IndentLevel--;

				IdentityCardPresenter idc = new IdentityCardPresenter(_fields);

				return new ParserResult(idc, _fields.Keys, _failed);
			}
			catch (ParserException)
			{
				Debug.IndentLevel = indent_level;
				return null;
			}
			catch (Exception)
			{
				Debug.IndentLevel = indent_level;
				return null;
			}
		}

		/// <summary>
		/// 16 is the number of header characters ParseHeader reads, indexes 0–15.
		/// </summary>
		public V01_Aamva36() : base(16, 0) { }

		/// <summary>
		/// Moves the first four characters to the end, so '19850412' becomes '04121985'. A value
		/// shorter than four characters makes Substring throw.
		/// </summary>
		void ConvertDates()
		{
			string[] fields = new string[] { "ExpirationDate", "Birthdate", "IssueDate" };
			string value;
			foreach (string field in fields)
				if (_fields.TryGetValue(field, out value))
				{
					value = value + value.Substring(0, 4);
					value = value.Remove(0, 4);
					_fields[field] = value;
				}
		}

		/// <summary>
		/// Missing mandatory codes put their mapped names in _failed; found codes are added under
		/// those names.
		/// </summary>
		void ParseFields(Dictionary<string, string> codes, bool mandatory)
		{
			string tmp_str;

			foreach (var code in codes.Keys)
			{
				if (found_bar_codes.ContainsKey(code) && found_bar_codes.TryGetValue(code, out tmp_str))
				{
					var data_element = codes[code];
					_fields.Add(data_element, tmp_str);
				}
				else if (mandatory)
				{
					_failed.Add(codes[code]);
				}
			}
		}

		private void ParseHeader()
		{
			//Compliance Indicator 
			if (source[0] != '@')
				throw new ParserException(Resources.ComplianceIndicatorNotFound);

			// Layout: 1 element separator, 2 segment terminator, 3–9 must read 'AAMVA36', 7–12
			// give the IIN with each 'A' turned into '6', 13 is the version digit and 14–15 the
			// entry count. Here the count is not raised to 1.
			data_element_separator = source[1];
			segment_terminator = source[2];

			file_type = source.Substring(3, 7);
			if (file_type != "AAMVA36")
				throw new ParserException("Not AAMVA36");

			string tmp = source.Substring(7, 6).Replace('A', '6');
			_fields.Add("IIN", tmp);

			if (aamva_version_number != Convert.ToInt32(source.Substring(13, 1)))
				throw new ParserException(Resources.UnsuitableVersion);

			number_of_entries = Convert.ToInt32(source.Substring(14, 2));
		}
	}
}
