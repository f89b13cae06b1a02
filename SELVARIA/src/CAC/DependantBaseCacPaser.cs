/*
 * Builds an identity-card result from dependent Common Access Card text. The constructor picks the
 * data element map for the card version. Parse resets the per-parse dictionaries and runs the
 * header and text steps. It then adjusts the height and name fields and wraps _fields in a
 * presenter.
 */
using System;
using System.Collections.Generic;
using SELVARIA.Properties;

namespace SELVARIA.CAC
{
	public abstract class DependantBaseCacPaser : BaseCacPaser
	{
		protected DependantBaseCacPaser(string version)
			: base(version)
		{
			// Any version other than "1" or "2" falls back to the v3 map.
			switch (version)
			{
				case "3":
				default:
					_elements = DataElementMap(CommonAccessCardResources.CacPDF417_TextData_Dependent_v3);
					break;
				case "1":
					_elements = DataElementMap(CommonAccessCardResources.CacPDF417_TextData_Dependent_v1);
					break;
				case "2":
					_elements = DataElementMap(CommonAccessCardResources.CacPDF417_TextData_Dependent_v2);
					break;
			}
		}

		/// <summary>
		/// Both catch branches pass the saved indent to Error and return null, so a malformed scan
		/// yields no result rather than an exception.
		/// </summary>
		public override ParserResult Parse(string normalizedText, string scannedText)
		{
			_fields = new Dictionary<string, string>();
			_fields_desc = new Dictionary<string, string>();
			_found_bar_codes = new Dictionary<string, string>();
			_fields.Add("SPEC", "Common Access Card v" + _version);
			_source = normalizedText;
			int debugIndent = System.Diagnostics.Debug.IndentLevel;
			try
			{
				System.Diagnostics.Debug.IndentLevel++;
				ParseHeader(normalizedText);
				System.Diagnostics.Debug.IndentLevel--;
				System.Diagnostics.Debug.IndentLevel++;
				ParseText();
				// A sponsor card returns null here, so that the sponsor parser handles it, with the
				// debug indent restored.
				if (IsSponsor())
				{
					System.Diagnostics.Debug.IndentLevel = debugIndent;
					return null;
				}
				ModifyHeight();
				ModifyNames();
				System.Diagnostics.Debug.IndentLevel--;
				IdentityCardPresenter presenter = new IdentityCardPresenter(_fields);
				return new ParserResult(presenter, _fields.Keys, _failed);
			}
			catch (ParserException e1)
			{
				BaseCacPaser.Error(debugIndent, e1);
				return null;
			}
			catch (Exception ex)
			{
				BaseCacPaser.Error(debugIndent, ex);
				return null;
			}
		}

		/// <summary>
		/// ModifyNames only rewrites a "Name" entry that is already in _fields; when none has been
		/// added, _fields is left unchanged.
		/// </summary>
		private void ModifyNames()
		{
			string value;
			if (_fields.TryGetValue("Name", out value))
			{
				// Every space becomes ", ", so "DOE JOHN" turns into "DOE, JOHN".
				_fields["Name"] = value.Replace(" ", ", ");
			}
		}
	}
}
