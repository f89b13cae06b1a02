/*
 * Parses a header whose file type is "AAMVA36" into named fields, using the same flow and element
 * maps as the ANSI 2000 parser. Parse resets the shared state and runs ParseHeader. It then calls
 * the CreateDictionary inherited from AamvaBase, because this class defines none, and runs the
 * mandatory and optional ParseFields passes. Unlike the ANSI parser, it also checks the built
 * presenter in ValidateCard. Any exception yields null.
 */
using System;
using System.Collections.Generic;
namespace SELVARIA.AamvaPDF417
{
  [AamvaPDF417Parser("NON STANDARD PARTIALLY BASED ON AAMVA DL/ID 2000", Priority=3, Guid="{A2CCE503-9E92-493d-BDDC-21D8F0FB7C81}")]
	internal sealed class V01_Aamva36_1: AamvaBase, IParser
	{
		private Dictionary<string, string> mandatory = DataElementMap(Properties.Resources.Aamva2D01MandatoryElements);
		private Dictionary<string, string> optional = DataElementMap(Properties.Resources.Aamva2D01OptionalElements);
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
		/// This header is shorter: its entry count ends at index 16.
		/// </summary>
		public V01_Aamva36_1():base(17, 0)	{}

		public ParserResult Parse(string normalizedText, string scannedText)
		{
			_fields = new Dictionary<string, string>();
			_failed = new List<string>();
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
				// Runs after the presenter is built, because it needs the decoded jurisdiction
				// code.
				ValidateCard(result);

				return new SELVARIA.ParserResult(result, _fields.Keys, _failed);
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
		/// The thrown ParserException is caught in Parse, so cards with jurisdiction code NC always
		/// produce null from this parser.
		/// </summary>
		private void ValidateCard(IdentityCardPresenter card)
		{
			if (card.JurisdictionCode == "NC")
			{
				throw new ParserException("doesn't support NC");
			}
		}
		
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
		
		private void ParseHeader()
		{
			// There is no length check here, so a short source throws IndexOutOfRangeException,
			// which Parse also turns into null.
			if (source[0] != '@')
			{
				throw new ParserException(Properties.Resources.ComplianceIndicatorNotFound);
			}
			data_element_separator = source[1];
			record_separator = source[2];
			// Unlike the ANSI parser, this accepts only the two control characters as the record
			// separator.
			if (record_separator != Convert.ToChar(0x1E)
			    && record_separator != Convert.ToChar(0x1C)
			   )
			{
				throw new ParserException(Properties.Resources.RecordSeparatorNotFound);
			}
			segment_terminator = source[3];

			// The file type spans 4–10 and must match exactly, with no trimming.
			file_type = source.Substring(4, 7);
			if (file_type != "AAMVA36")
			{
				throw new ParserException("Not AAMVA36");
			}
			
			// Positions 8–13 overlap the last three characters of the file type, and every 'A' in
			// the slice becomes '6'.
			string iin = source.Substring(8, 6).Replace('A', '6');//This ECI normalization used for iin form request
			_fields.Add("IIN", iin);

			// The version here is a single digit at 14, and the count at 15–16 is kept as read,
			// even when it is zero.
			if (aamva_version_number != Convert.ToInt32(source.Substring(14, 1)))
			{
				throw new ParserException(SELVARIA.Properties.Resources.UnsuitableVersion);
			}

			number_of_entries = Convert.ToInt32(source.Substring(15, 2));			
		}
	}
}
