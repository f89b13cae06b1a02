/*
 * Turns a PDF417 licence or ID payload that has the "ANSI" header layout into named fields. Parse
 * first resets the per-call state shared by all the methods: _fields, _failed, fields_desc and
 * found_bar_codes. ParseHeader then reads the separators, IIN and entry count from fixed
 * positions. CreateDictionary finds the DL or ID subfile and fills found_bar_codes with
 * three-character element codes and their values. ParseFields copies every code listed in the
 * mandatory and optional resource maps into _fields under its field name. The order matters,
 * because CreateDictionary uses the separators and counts that ParseHeader sets.
 */
using System;
using System.Collections.Generic;
namespace SELVARIA.AamvaPDF417
{
  [AamvaPDF417Parser("AAMVA DL/ID 2000", Priority=1, Guid="{DCE2DFDC-4BC5-4199-B714-C52D8CF8FA2D}")]
	internal sealed class V01_2: AamvaBase, IParser
	{
		/// <summary>
		/// Keys are element codes and values are field names: each resource line is
		/// "fieldName&lt;TAB&gt;code", and the columns are swapped on insertion.
		/// </summary>
		private Dictionary<string, string> mandatory = DataElementMap(Properties.Resources.Aamva2D01MandatoryElements);
		private Dictionary<string, string> optional = DataElementMap(Properties.Resources.Aamva2D01OptionalElements);
		private static Dictionary<string, string> DataElementMap(string list) 
		{
			// A repeated code or a non-empty line without a tab throws here, during field
			// initialisation, so no instance can be constructed.
			Dictionary<string, string> result = new Dictionary<string, string>();
			string[] fields = list.Split(new char[]{'\n'});
			foreach (string i in fields)
			{
				// Empty pieces, such as the one after a trailing newline, are skipped.
				if (!String.IsNullOrEmpty(i))
				{
					string[] a = i.Split(new char[]{'\t'});
					result.Add(a[1], a[0]);
				}
			}
			return result;
		}
		protected override void CreateDictionary()
		{
			if (header_length <= 0)
				throw new ParserException("ErrorHeaderSize");
			if (number_of_entries <= 0)
				throw new ParserException("ErrorZeroEntries");
			if (source == null)
				throw new ParserException("ErrorSourceIsNull");
			
			//  Subfile offset began here
			int start = header_length;
			// Find subfile DL or ID
			int count = 0;
			// Each subfile designator is ten characters: a two-letter type, a four-digit offset
			// and a four-digit length. The scan stops at the first DL or ID and otherwise steps
			// ten characters per entry.
			while (count < number_of_entries)
			{
				string subfile_type = source.Substring(start, 2);
				if (subfile_type == "DL" || subfile_type == "ID")
				{
					_fields["DTYPE"] = subfile_type;
					break;
				}
				else
				{
					count++;
					start = start + 10;                        
				}
			}
			// Find Offset
			int offset = Convert.ToInt32(source.Substring(start + 2, 4));
			int length = Convert.ToInt32(source.Substring(start + 6, 4));
			// The substring below starts at offset - 1. When the character at offset is a digit,
			// offset is first advanced, so the read starts at the stated offset. For example, with
			// offset 41 and a letter at 41, the read starts at 40; with a digit at 41, it starts
			// at 41.
			if (char.IsDigit(source[offset]))
        offset++;

			// Clamps the length to the text that is left. For example, a source of 200 characters
			// with offset 150 and length 80 gives a length of 50.
			if ((offset + length) > source.Length)
			{
				length = source.Length - offset;
			}

			string source_temporary = source.Substring(offset - 1, length);
			if (source_temporary.StartsWith("DL") || source_temporary.StartsWith("ID"))
			{
				source_temporary = source_temporary.Substring(2);
			}
      if (source_temporary.StartsWith("L"))
      {
        source_temporary = source_temporary.Substring(1);  //****IN KENTUCKY ID CARDS, THEY USED DL1234567 instead of APPRORIATE DL12447
      }

			// Every piece's first three characters are the code and the trimmed remainder is the
			// value. Pieces under three characters are dropped, and a repeated code keeps its last
			// value.
			string[] subfile_fields = source_temporary.Split(new char[] {data_element_separator, segment_terminator});
			string code, value;
			foreach (string each in subfile_fields)
			{
				if (!String.IsNullOrEmpty(each) && each.Length >= 3)
				{
					code = each.Substring(0, 3);
					value = each.Substring(3, each.Length - 3).Trim(new char[]{' ', '\t', '\r', '\n'});
					found_bar_codes[code] = value;
				}
			}
			
			// Parse has just created found_bar_codes, so in practice this rejects a subfile that
			// yielded no element of three or more characters.
			if (found_bar_codes == null || found_bar_codes.Count == 0)
			{
				throw new ParserException("ErrorBarCodesNullOrEmpty");
			}
		}

		public V01_2():base(19, 1)
		{
		}

		/// <summary>
		/// Returns null instead of throwing whenever any step fails.
		/// </summary>
		public ParserResult Parse(string normalizedText, string scannedText)
		{
			_fields = new Dictionary<string, string>();
			_failed = new List<string>();
			fields_desc = new Dictionary<string, string>();
			found_bar_codes = new Dictionary<string, string>();
			
			_fields.Add("SPEC", "AAMVA DL/ID 2000");
			
			source = normalizedText;
			// Saves the indent level so that the catch blocks can undo increments left unbalanced
			// by an exception.
			int cnt = System.Diagnostics.Debug.IndentLevel;
			try {
				System.Diagnostics.Debug.IndentLevel++;
				ParseHeader();
				System.Diagnostics.Debug.IndentLevel--;
				
				CreateDictionary();
				
				System.Diagnostics.Debug.IndentLevel++;
				// Only the mandatory pass records missing fields in _failed. _fields.Add throws if
				// two codes map to the same field name, and that makes Parse return null.
				ParseFields(mandatory, true);
				System.Diagnostics.Debug.IndentLevel--;
				
				System.Diagnostics.Debug.IndentLevel++;
				ParseFields(optional, false);
				System.Diagnostics.Debug.IndentLevel--;
				
				IdentityCardPresenter result = new IdentityCardPresenter(_fields);
				
				return new ParserResult(result, _fields.Keys, _failed);
			}
			catch(ParserException) {
				System.Diagnostics.Debug.IndentLevel = cnt;
				return null;
			}
			catch(Exception) {
				System.Diagnostics.Debug.IndentLevel = cnt;
				return null;
			}
		}
		
		/// <summary>
		/// Moves the first four characters to the end, so "19850315" becomes "03151985". Values
		/// under four characters throw.
		/// </summary>
		void ConvertDates()
		{
			string[] dates = new string[] {"ExpirationDate", "Birthdate", "IssueDate"};
			foreach (string date in dates)
			{
				string value;
				if (_fields.TryGetValue(date, out value))
				{
					value = value + value.Substring(0, 4);
					value = value.Remove(0, 4);
					_fields[date] = value;
				}
			}
		}
		
		private void ParseFields(Dictionary<string, string> codes, bool mandatory)
		{
			foreach (string key in codes.Keys)
			{
				string value;
				if (found_bar_codes.ContainsKey(key) && found_bar_codes.TryGetValue(key, out value))
				{
					string fieldName = codes[key];
					_fields.Add(fieldName, value);
				}
				else if (mandatory)
				{
					_failed.Add(codes[key]);
				}
			}			
		}
		/// <summary>
		/// Fixed layout: '@' at 0, the element separator at 1, the record separator at 2, the
		/// segment terminator at 3, a five-character file type at 4–8, the IIN at 9–14, a two-digit
		/// version at 15–16 and a two-digit entry count at 17–18.
		/// </summary>
		private void ParseHeader()
		{
			if (source.Length <= header_length)
				throw new ParserException("ErrorHeaderSize");
			if (source[0] != '@')
				throw new ParserException("ComplianceIndicatorNotFound");
			data_element_separator = source[1];
			record_separator = source[2];
			if (record_separator != Convert.ToChar(0x1E) 
			    &&record_separator != Convert.ToChar(0x1C)
			    &&record_separator != Convert.ToChar('6') 
			   )
				throw new ParserException("RecordSeparatorNotFound");
			segment_terminator = source[3];
			file_type = source.Substring(4, 5);//1.9
			if (file_type.Trim() != "ANSI")
				throw new ParserException("Not ANSI");
			
			_fields.Add("IIN", source.Substring(9, 6));

			if (aamva_version_number != Convert.ToInt32(source.Substring(15, 2)))
				throw new ParserException("RecordSeparatorNotFound");

			// A count of zero or less is raised to 1, so the zero-entries check in
			// CreateDictionary cannot fire for this parser.
			number_of_entries = Convert.ToInt32(source.Substring(17, 2));
			if (number_of_entries <= 0)
				number_of_entries = 1;
		}
	}
}
