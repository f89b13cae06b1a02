/*
 * Parses the 'AAMVA36' variant that has a record separator in its header, and accepts only cards
 * whose jurisdiction code is NC. Parse runs ParseHeader, its own CreateDictionary and ParseFields
 * with the 2D01 maps, then ConvertDates, and finally builds the presenter and checks it with
 * ValidateCard. ConvertDates must follow ParseFields because it edits the renamed date fields. Any
 * exception, including a failed NC check, makes Parse return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SELVARIA.Properties;

namespace SELVARIA.AamvaPDF417
{
	[AamvaPDF417Parser("NON STANDARD PARTIALLY BASED ON AAMVA DL/ID 2000", Priority = 3, Guid = "{DB544DF4-FD5E-4c16-856D-1B169414EAEB}")]
	internal sealed class V01_Aamva36_NC : AamvaBase, IParser
	{
		#region private methods

		protected override void CreateDictionary()
		{
			//start position
			int i = header_length;
			//search DL or ID in subsets
			#region Find data Subfile  position
			int j = 0;
			string str_tmp;
			// Entries are 10 characters apart, starting at header_length: a two-letter type, a
			// four-digit offset and a four-digit length. The first DL or ID is kept; if none
			// matches, i points just past the last entry.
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
			// The offset gets 1 added, so an entry 'DL00410278' gives data_start 42 and
			// data_lenght 278.
			int data_start = Convert.ToInt32(source.Substring(i + 2, 4)) + 1;
			int data_lenght = Convert.ToInt32(source.Substring(i + 6, 4));

			// A length that runs past the end is cut to the characters left.
			if (data_start + data_lenght > source.Length)
				data_lenght = source.Length - data_start;
			#endregion
			string str = source.Substring(data_start, data_lenght);

			// Only a 'DL' prefix is removed here.
			if (str.StartsWith("DL"))
				str = str.Substring(2);

			// Pieces of three or more characters give a code and a whitespace-trimmed value. A
			// repeated code keeps its last value.
			string[] fields = str.Split(new[] { data_element_separator, segment_terminator });

			foreach (string _field in fields)
			{
				if (!String.IsNullOrEmpty(_field) && _field.Length >= 3)
				{
					//парсим полe 
					string dataelement_cod = _field.Substring(0, 3);
					string data_element_value = _field.Substring(3, _field.Length - 3).Trim();
					if (found_bar_codes.ContainsKey(dataelement_cod))
						found_bar_codes[dataelement_cod] = data_element_value; // place data of fields to dictionary
					else
					{
						found_bar_codes.ContainsKey(dataelement_cod);

						found_bar_codes[dataelement_cod] = data_element_value;
					}
				}
			}
		}

		/// <summary>
		/// The second column is the key and the first is the field name, as in V01_Aamva36.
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

				ConvertDates();

				IdentityCardPresenter idc = new IdentityCardPresenter(_fields);
				// A card that is not NC throws here, which turns the whole result into null.
				ValidateCard(idc);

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

		void ValidateCard(IdentityCardPresenter card)
		{
			if (card.JurisdictionCode != "NC")
				throw new ParserException("not NC");
		}

		/// <summary>
		/// Drops hyphens, then moves the first four characters to the end: '1985-04-12' becomes
		/// '19850412' and then '04121985'.
		/// </summary>
		void ConvertDates()
		{
			string[] fields = new string[] { "ExpirationDate", "Birthdate", "IssueDate" };
			string value;
			foreach (string field in fields)
				if (_fields.TryGetValue(field, out value))
				{
					value = value.Replace("-", "");
					value = value + value.Substring(0, 4);
					value = value.Remove(0, 4);
					_fields[field] = value;
				}
		}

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
			// The record separator must be 0x1E (ASCII RS) or 0x1C (ASCII FS).
			if(record_separator != 0x1E && record_separator != 0x1C)
				throw new ParserException(Resources.RecordSeparatorNotFound);
			segment_terminator = source[3];

			// The seven characters from index 4 must read 'AAMVA36'. The IIN comes from indexes
			// 8–13 with each 'A' turned into '6', the version from 14, and the entry count from
			// 15–16.
			file_type = source.Substring(4, 7);
			if (file_type != "AAMVA36")
				throw new ParserException("Not AAMVA36");

			string tmp = source.Substring(8, 6).Replace('A', '6');
			_fields.Add("IIN", tmp);

			if (aamva_version_number != Convert.ToInt32(source.Substring(14, 1)))
				throw new ParserException(Resources.UnsuitableVersion);

			number_of_entries = Convert.ToInt32(source.Substring(15, 2));
		}

		/// <summary>
		/// 17 is the number of header characters ParseHeader reads, indexes 0–16.
		/// </summary>
		public V01_Aamva36_NC() : base(17, 0) { }
	}
}
