/*
 * Parses Common Access Card PDF417 text of version N as fixed-width fields. The constructor names
 * the converter functions and loads the element list. Parse checks that the text begins with the
 * version letter. ParseText then cuts consecutive slices in element order, converts some of them,
 * and stores each under its element name. Any exception makes Parse return null.
 */
using System;
using System.Collections.Generic;
using SELVARIA.Properties;

namespace SELVARIA.CAC
{
	[CACPDF417Parser("Common Access Card PDF 417", Priority = 1, Guid = "{8007FFD4-3A7C-4E1A-AD7D-A8373B22E504}")]
	internal sealed class CacPdf417N : BaseCacPaser
	{
		public CacPdf417N()
			: base("N")
		{
			// Converters that the element list can refer to by name. ConvertDate passes the slice
			// through Base32Helper.FromBase32 and DaysToDate and formats the date as yyyyMMdd.
			_traitsFn = new Dictionary<string, Func> {
				{ "Base32ToBase10", Base32ToBase10 },
				{ "ConvertDate", dt => {
					var d = Base32Helper.FromBase32(dt);
					var date = Base32Helper.DaysToDate(d);
					return date.ToString("yyyyMMdd");
				}}
			};

			_elements = DataElementMapEx(CommonAccessCardResources.CacPDF417_TextData_N);
		}

		public override ParserResult Parse(string normalizedText, string scannedText)
		{
			_fields = new Dictionary<string, string>();
			_fields_desc = new Dictionary<string, string>();
			_found_bar_codes = new Dictionary<string, string>();
			_fields.Add("SPEC", "Common Access Card " + _version);
			_fields.Add("CountryCode", "USA");
			_fields.Add("DTYPE", "CAC");

			_source = normalizedText;

			var indent_level = System.Diagnostics.Debug.IndentLevel;
			try
			{
				System.Diagnostics.Debug.IndentLevel++;
				ParseHeader(normalizedText);
				System.Diagnostics.Debug.IndentLevel--;

				System.Diagnostics.Debug.IndentLevel++;
				ParseText();
				System.Diagnostics.Debug.IndentLevel--;

				IdentityCardPresenter idc = new IdentityCardPresenter(_fields);

				return new ParserResult(idc, _fields.Keys, _failed);
			}
			catch (ParserException pe)
			{
				Error(indent_level, pe);
				return null;
			}
			catch (Exception e)
			{
				Error(indent_level, e);
				return null;
			}
		}

		protected override void ParseText()
		{
			var str = _source;
			int i = 0;
			foreach (Element el in _elements)
			{
				var size = el.Size;
				// Stops once the offset reaches the end, leaving later elements out. A last slice
				// longer than what remains makes Substring throw.
				if (i >= str.Length)
					break;
				var s = str.Substring(i, size);
				i += size;

				if (el.Converter != null)
					s = el.Converter(s);

				_fields.Add(el.Name, s);
			}
		}

		protected override void ParseHeader(string source)
		{
			if (_version != source.Substring(0, 1))
				throw new ParserException(Resources.RecordSeparatorNotFound);
		}
	}
}
