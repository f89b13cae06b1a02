/*
 * Parses PDF417 text whose header departs from AAMVA DL/ID 2000: it carries AAMVA at positions 4
 * to 8, a one-digit version at 9 and the entry count at 15 to 16. Parse runs ParseHeader, then the
 * AamvaBase CreateDictionary, then ParseFields over the same mandatory and optional code tables as
 * V01_1. A missing code is never recorded in _failed. Any exception makes Parse return null, with
 * the debug indent level restored.
 */
using System;
using System.Collections.Generic;
namespace SELVARIA.AamvaPDF417
{
  /// <summary>
  /// Parser for Arkansas-style headers that read "AAMVA" at 4..8 followed by a single version digit
  /// at 9.
  /// </summary>
  [AamvaPDF417Parser("NON STANDARD PARTIALLY BASED ON AAMVA DL/ID 2000", Priority=3, Guid="{73322AF3-15AC-4ED3-9B2B-22B89C875FF4}")]
	internal sealed class V01_Aamva10_AR: AamvaBase, IParser
	{
		private Dictionary<string, string> mandatory = DataElementMap(Properties.Resources.Aamva2D01MandatoryElements);
		private Dictionary<string, string> optional = DataElementMap(Properties.Resources.Aamva2D01OptionalElements);

		/// <summary>
		/// Lines are name, tab, code; a missing tab or a repeated code throws while the parser is
		/// constructed.
		/// </summary>
		private static Dictionary<string, string> DataElementMap(string list) 
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			string[] fields = list.Split(new char[]{'\n'});
			foreach (string i in fields)
			{
				if (!String.IsNullOrEmpty(i))
				{
					string[] a = i.Split(new char[]{'\t'});
					result.Add(a[1], a[0]);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Header length 17, version 1.
		/// </summary>
		public V01_Aamva10_AR():base(17, 1)	{}

		public ParserResult Parse(string normalizedText, string scannedText)
		{
			_fields = new Dictionary<string, string>();
			_failed = new List<string>();
			// Do not change keys to _failed (Arkansas DLs has no Sex and Hair)
			fields_desc = new Dictionary<string, string>();
			found_bar_codes = new Dictionary<string, string>();
			
			_fields.Add("SPEC", "NON STANDARD PARTIALLY BASED ON AAMVA DL/ID 2000");
			
			source = normalizedText;
			int cnt = System.Diagnostics.Debug.IndentLevel;
			try {
				System.Diagnostics.Debug.IndentLevel++;
				ParseHeader();
				System.Diagnostics.Debug.IndentLevel--;
				
				CreateDictionary();
				
				System.Diagnostics.Debug.IndentLevel++;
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
		
		void ConvertDates()
		{
			string[] dates = new string[] {"ExpirationDate", "Birthdate", "IssueDate"};
			foreach (string date in dates)
			{
				string value;
				// Rotates the first four characters to the end, so 19850623 becomes 06231985.
				if (_fields.TryGetValue(date, out value) && value != null)
				{
					value = value + value.Substring(0, 4);
					value = value.Remove(0, 4);
					_fields[date] = value;
				}
			}
		}
		
		/// <summary>
		/// The mandatory flag is not consulted, so missing codes are skipped in both passes and the
		/// result's failed list stays empty.
		/// </summary>
		private void ParseFields(Dictionary<string, string> codes, bool mandatory)
		{
			foreach (string key in codes.Keys)
			{
				string value;
				if (found_bar_codes.ContainsKey(key) && found_bar_codes.TryGetValue(key, out value))
				{
					string fieldName = codes[key];
					// Throws on a field name already present, such as SPEC, and Parse turns that
					// into null.
					_fields.Add(fieldName, value);
				}
			}			
		}
		
		private void ParseHeader()
		{
			// There is no length check first; text too short for any read below throws an index or
			// range exception, and Parse returns null.
			if (source[0] != '@')
			{
				throw new ParserException(Properties.Resources.ComplianceIndicatorNotFound);
			}
			data_element_separator = source[1];
			// Character 2 is used as the segment terminator and no record separator is read.
			segment_terminator = source[2];

			// The five characters must match exactly, with no trimming.
			file_type = source.Substring(4, 5);
			if (file_type != "AAMVA")
			{
				throw new ParserException("Not AAMVA36");
			}
			
			// A single digit is compared with aamva_version_number; a non-digit throws
			// FormatException.
			if (aamva_version_number != Convert.ToInt32(source.Substring(9, 1)))
			{
				throw new ParserException(SELVARIA.Properties.Resources.RecordSeparatorNotFound);
			}

			
			// The entry count is read at 15..16, which skips the characters at 10..14.
			number_of_entries = Convert.ToInt32(source.Substring(15, 2));		
			// A count of 0 is treated as 1.
			if (number_of_entries <= 0)
			    number_of_entries = 1;
		}
	}
}
