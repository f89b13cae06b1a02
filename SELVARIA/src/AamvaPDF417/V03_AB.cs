/*
 * Parses PDF417 text labeled AAMVA DL/ID 2005 with the same flow as the 2003 parser, but its
 * header adds a two-digit jurisdiction version and it has its own CreateDictionary. That override
 * records a DL or ID designator in DTYPE. It then splits everything from index 27 into
 * three-character codes and values in found_bar_codes, which ParseFields renames using the 2D03
 * resource maps. Any exception makes Parse return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SELVARIA.Properties;

namespace SELVARIA.AamvaPDF417
{
	[AamvaPDF417Parser("AAMVA DL/ID 2005", Priority = 1, Guid = "{53E0AE70-2EBE-4864-ACDB-30655AC14686}")]
	internal sealed class V03_AB : AamvaBase, IParser
	{
		int jurisdiction_version_number;

		#region private methods

		protected override void CreateDictionary()
		{
			//start position
			int i = header_length;

			//search DL or ID in subsets
			#region Find data Subfile  position

			int j = 0;
			string str_tmp;
			// Designators are 10 characters apart, starting at header_length. The first 'DL' or
			// 'ID' among number_of_entries entries goes to DTYPE; if none matches, DTYPE is not
			// set.
			while (j < number_of_entries)
			{
				str_tmp = source.Substring(i, 2);
				if (str_tmp == "DL" || str_tmp == "ID")
				{
					_fields["DTYPE"] = str_tmp;
					break;
				}
				j++;
				i += 10;
			}
			#endregion

			#region data start/size
			// Data is always read from index 27 to the end; the designator's own offset and length
			// are not read.
			int data_start = 27;
			int data_lenght = source.Length - data_start;
			#endregion

			string str = source.Substring(data_start, data_lenght);

			// Removes a leading DL or ID and then one leading L, so 'IDLDAQX' becomes 'DAQX'.
			if (str.StartsWith("DL") || str.StartsWith("ID"))
				str = str.Substring(2);

			if (str.StartsWith("L"))
				str = str.Substring(1);

			// Each piece of three or more characters gives a code (its first three characters) and
			// a value trimmed of spaces, tabs, CR and LF. Shorter pieces are dropped.
			string[] fields = str.Split(new[] { data_element_separator, segment_terminator });

			foreach (string _field in fields)
			{
				if (!String.IsNullOrEmpty(_field) && _field.Length >= 3)
				{
					//парсим полe 
					string dataelement_cod = _field.Substring(0, 3);
					string data_element_value = _field.Substring(3, _field.Length - 3).Trim(new[] { ' ', '\t', '\r', '\n' });
					// Both branches store the value, so a repeated code keeps its last value.
					if (found_bar_codes.ContainsKey(dataelement_cod))
					{
						found_bar_codes[dataelement_cod] = data_element_value;
					}
					else
					{
						found_bar_codes.ContainsKey(dataelement_cod);

						found_bar_codes[dataelement_cod] = data_element_value;
					}
				}
			}
		}

		/// <summary>
		/// The first column is the code and the second is the field name.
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
		Dictionary<string, string> mandatory = DataElementMap(Resources.Aamva2D03MandatoryElements);
		Dictionary<string, string> optional = DataElementMap(Resources.Aamva2D03OptionalElements);

		public ParserResult Parse(string normalizedText, string scannedText)
		{
			_fields = new Dictionary<string, string>();
			_failed = new List<string>();
			fields_desc = new Dictionary<string, string>();
			found_bar_codes = new Dictionary<string, string>();
			_fields.Add("SPEC", "AAMVA DL/ID 2005");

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
		/// 21 is the number of header characters ParseHeader reads, indexes 0–20.
		/// </summary>
		public V03_AB() : base(21, 3) { }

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

			data_element_separator = source[1];
			record_separator = source[2];
			segment_terminator = source[3];

			file_type = source.Substring(4, 5);
			_fields.Add("IIN", source.Substring(9, 6));

			int version = aamva_version_number;
			if (version != Convert.ToInt32(source.Substring(15, 2)))
				throw new ParserException(Resources.UnsuitableVersion);
			// Indexes 17–18 hold the jurisdiction version and 19–20 the entry count. A count of
			// zero or less becomes 1, so the designator search runs at least once.
			jurisdiction_version_number = Convert.ToInt32(source.Substring(17, 2));
			number_of_entries = Convert.ToInt32(source.Substring(19, 2));
			if (number_of_entries <= 0)
				number_of_entries = 1;
		}
	}
}
