/*
 * Parses PDF417 text labeled AAMVA DL/ID 2003 into named fields. Parse resets the inherited state
 * on each call, so calls on one instance must not overlap. ParseHeader reads fixed header
 * positions, then the base CreateDictionary runs, and ParseFields renames the found codes through
 * the mandatory and optional resource maps. Any exception makes Parse return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SELVARIA.Properties;

namespace SELVARIA.AamvaPDF417
{
	[AamvaPDF417Parser("AAMVA DL/ID 2003", Priority = 1, Guid = "{EA020F9F-31D9-464E-8F4D-2E74DB7DBFF1}")]
	internal sealed class V02_noJC : AamvaBase, IParser
	{
		#region private methods

		/// <summary>
		/// Turns resource text into a code-to-name map. Each non-empty line, split on '\n', must
		/// read 'code&lt;TAB&gt;name', or tmp[1] throws. A repeated code makes Add throw, so a bad
		/// resource breaks construction.
		/// </summary>
		static Dictionary<string, string> DataElementMap(string list)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			string[] records = list.Split(new[] { '\n' });

			foreach (string record in records)
			{
				if (!string.IsNullOrEmpty(record))
				{
					string[] tmp = record.Split(new[] { '\t' });
					dictionary.Add(tmp[0], tmp[1]);
				}
			}

			return dictionary;
		}

		#endregion

		int jurisdiction_version_number;
		Dictionary<string, string> mandatory = DataElementMap(Resources.Aamva2D03MandatoryElements);
		Dictionary<string, string> optional = DataElementMap(Resources.Aamva2D03OptionalElements);

		public ParserResult Parse(string normalizedText, string scannedText)
		{
			_fields = new Dictionary<string, string>();
			_failed = new List<string>();
			fields_desc = new Dictionary<string, string>();
			found_bar_codes = new Dictionary<string, string>();
			_fields.Add("SPEC", "AAMVA DL/ID 2003");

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

		public V02_noJC() : base(19, 2) { }

		/// <summary>
		/// Copies each found code's value into _fields under its mapped name. A missing mandatory
		/// code adds that name to _failed, while a missing optional one is ignored. Add throws on a
		/// name already in _fields, and Parse turns that into null.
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
			//Data Element Separator 
			//Record Separator 
			//Segment Terminator
			if (source[0] != '@')
				throw new ParserException(Resources.ComplianceIndicatorNotFound);

			// Layout: 0 '@', 1–3 separators, 4–8 file type, 9–14 IIN, 15–16 version, 17–18 entry
			// count. These 19 characters match the first base-constructor argument.
			data_element_separator = source[1];
			record_separator = source[2];
			segment_terminator = source[3];

			file_type = source.Substring(4, 5);
			_fields.Add("IIN", source.Substring(9, 6));

			int version = aamva_version_number;
			// The two version digits must parse as an integer and equal this parser's version.
			if (version != Convert.ToInt32(source.Substring(15, 2)))
				throw new ParserException(Resources.UnsuitableVersion);
			number_of_entries = Convert.ToInt32(source.Substring(17, 2));
			// A zero or negative count is raised to 1.
			if (number_of_entries <= 0)
				number_of_entries = 1;
		}
	}
}
