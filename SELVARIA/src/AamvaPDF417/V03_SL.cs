/*
 * Reads the text of a PDF417 licence/ID barcode and turns it into named fields. Parse resets all
 * per-call state and then calls ParseHeader, which sets the separators and entry count that
 * CreateDictionary needs. CreateDictionary uses them to find the "SL" subfile and split it into
 * elements keyed by three-character tag. ParseFields then renames each tag through the mandatory
 * and optional resource tables into _fields, recording absent mandatory names in _failed. Any
 * exception turns the whole result into null.
 */
using System;
using System.Collections.Generic;
using SELVARIA.Properties;


namespace SELVARIA.AamvaPDF417
{
	[AamvaPDF417Parser("AAMVA DL/ID 2005",
		Priority = 1,
		Guid = "{CFC1C045-47A4-4D2C-B675-9B100695CE1A}")]
	internal sealed class V03_SL : AamvaBase, IParser
	{
		/// <summary>
		/// Tag-to-field-name table built once per instance. Tags absent from both tables are read
		/// but never reach _fields.
		/// </summary>
		private Dictionary<string, string> mandatory = DataElementMap(Resources.Aamva2D03MandatoryElements);

		private Dictionary<string, string> optional = DataElementMap(Resources.Aamva2D03OptionalElements);

		private int jurisdiction_version_number;

		public V03_SL()
			: base(21, 3)
		{
		}

		protected override void CreateDictionary()
		{
			// Each directory entry is ten characters (a two-character subfile type, a four-digit
			// offset and a four-digit length), starting right after the header.
			int pos = header_length;
			int ix = 0;
			string tagFileType;
			while (ix < number_of_entries)
			{
				tagFileType = source.Substring(pos, 2);
				if (tagFileType == "SL")
				{
					_fields["DTYPE"] = "DL";
					break;
				}
				ix++;
				pos += 2 + 4 + 4;
			}
			// The offset is counted from the entry position plus twelve. For example, an entry at
			// pos 21 with offset "0041" puts the data at 41 + 21 + 12 = 74.
			int dataOffset = Convert.ToInt32(source.Substring(pos + 2, 4)) + pos + "SLXXXXYYYYSL".Length;
			int length = Convert.ToInt32(source.Substring(pos + 6, 4));
			if (char.IsDigit(source[dataOffset]))
			{
				dataOffset++;
			}
			// A length reaching past the end of the text is cut to what remains, so Substring
			// cannot overrun.
			if (dataOffset + length > source.Length)
			{
				length = source.Length - dataOffset;
			}
			string text = source.Substring(dataOffset, length);
			string[] array = text.Split(new char[2] { data_element_separator, segment_terminator });
			string tag;
			string value;
			foreach (string s in array)
			{
				// Pieces shorter than three characters cannot hold a tag and are dropped. For
				// example, "DAQ123 " gives tag "DAQ" and value "123". A repeated tag keeps its
				// last value.
				if (!string.IsNullOrEmpty(s) && s.Length >= 3)
				{
					tag = s.Substring(0, 3);
					value = s.Substring(3, s.Length - 3).Trim(new char[4] { ' ', '\t', '\r', '\n' });
					found_bar_codes.ContainsKey(tag);
					found_bar_codes[tag] = value;
				}
			}
		}


		/// <summary>
		/// Each non-empty resource line is a tag, a tab, then a field name. A duplicate tag or a
		/// line without a tab throws while the instance is being constructed.
		/// </summary>
		private static Dictionary<string, string> DataElementMap(string list)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			string[] array = list.Split('\n');
			string[] kv;
			foreach (string s in array)
			{
				if (!string.IsNullOrEmpty(s))
				{
					kv = s.Split('\t');
					result.Add(kv[0], kv[1]);
				}
			}
			return result;
		}

		public ParserResult Parse(string normalizedText, string scannedText)
		{
			_fields = new Dictionary<string, string>();
			_failed = new List<string>();
			fields_desc = new Dictionary<string, string>();
			found_bar_codes = new Dictionary<string, string>();
			_fields.Add("SPEC", "AAMVA DL/ID 2005");
			source = normalizedText;
			// The level is saved so both catch blocks can undo an increment left open by an
			// exception.
			int debugIndent = System.Diagnostics.Debug.IndentLevel;
			try
			{
				System.Diagnostics.Debug.IndentLevel++;
				ParseHeader();
				System.Diagnostics.Debug.IndentLevel--;
				CreateDictionary();
				System.Diagnostics.Debug.IndentLevel++;
				// An Add of a field name already in _fields throws, and the parse then yields
				// null.
				ParseFields(mandatory, mandatory: true);
				System.Diagnostics.Debug.IndentLevel--;
				System.Diagnostics.Debug.IndentLevel++;
				ParseFields(optional, mandatory: false);
				System.Diagnostics.Debug.IndentLevel--;
				IdentityCardPresenter presenter = new IdentityCardPresenter(_fields);
				return new ParserResult(presenter, _fields.Keys, _failed);
			}
			catch (ParserException)
			{
				System.Diagnostics.Debug.IndentLevel = debugIndent;
				return null;
			}
			catch (Exception)
			{
				System.Diagnostics.Debug.IndentLevel = debugIndent;
				return null;
			}
		}

		private void ParseFields(Dictionary<string, string> codes, bool mandatory)
		{
			string value;
			foreach (string key in codes.Keys)
			{
				if (found_bar_codes.ContainsKey(key) && found_bar_codes.TryGetValue(key, out value))
				{
					string field = codes[key];
					_fields.Add(field, value);
				}
				else if (mandatory)
				{
					_failed.Add(codes[key]);
				}
			}
		}

		private void ParseHeader()
		{
			// Header layout by index: 0 '@', 1–3 separators, 4–8 file type, 9–14 IIN, 15–16
			// version, 17–18 jurisdiction version, 19–20 entry count. Non-digits in the numeric
			// parts make Convert throw.
			if (source[0] != '@')
			{
				throw new ParserException(Resources.ComplianceIndicatorNotFound);
			}
			data_element_separator = source[1];
			record_separator = source[2];
			segment_terminator = source[3];
			file_type = source.Substring(4, 5);
			_fields.Add("IIN", source.Substring(9, 6));
			int version = aamva_version_number;
			int id_aamva = Convert.ToInt32(source.Substring(15, 2));
			if (id_aamva != version)
			{
				throw new ParserException(Resources.UnsuitableVersion);
			}
			jurisdiction_version_number = Convert.ToInt32(source.Substring(17, 2));
			number_of_entries = Convert.ToInt32(source.Substring(19, 2));
			// A zero or negative count is raised to 1 so the directory loop still inspects the
			// first entry.
			if (number_of_entries <= 0)
			{
				number_of_entries = 1;
			}
		}
	}
}
