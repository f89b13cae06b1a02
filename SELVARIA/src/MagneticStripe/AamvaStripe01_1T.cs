/*
 * Recognises a two-track stripe text by its track prefixes, then runs the inherited field
 * extractors in a fixed order and builds the result. Init runs outside the try, so an exception
 * from it reaches the caller, while any later failure yields null.
 */
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
	/*
	* DL type I: Tracks 1 and 2. Card data won't provide "Jurisdiction Version Number" neither 
	* "Federal Commerce Indicator".
	*/
	[MagneticStripeParser("AAMVA DL/ID 2000",
		Priority = 2,
		Guid = "{225176B4-75D0-4bcf-A374-3B49F02C94D8}")]
	internal sealed class AamvaStripe01_1T : AamvaStipeBase, IParser
	{
		public ParserResult Parse(string normalizedText, string scannedText)
		{
			Init();
			try
			{
				// Track 1 runs from '%' to the last '?' directly followed by ';', and track 2 is
				// everything after that.
				Match match = Regex.Match(normalizedText, @"^(%.+\?)(;.+)$", RegexOptions.Compiled);
				if (match.Success)
				{
					_track1 = match.Groups[1].Value;
					_track2 = match.Groups[2].Value;
				}
				else
				{
					return null;
				}

				if (!ValidateFormat(new string[] { _track1, _track2 }))
				{
					return null;
				}

				ParseLicenseNumber();
				ParseName();
				ParseAddress();
				ParseBirthdate();
				ParseJurisdictionCode();
				ParseCity();
				ParseIIN();
				ParseExpirationDate();

				return CreateResult();
			}
			catch (System.Exception ex)
			{
				AamvaStipeBase.Error(System.Diagnostics.Debug.IndentLevel, ex);
				return null;
			}
		}

		/// <summary>
		/// Track 2 must begin ";636", and track 1 must start with '%' and two letters of either
		/// case. Any mismatch returns false, so Parse gives null.
		/// </summary>
		private bool ValidateFormat(string[] tracks)
		{
			if (tracks[1][0] != ';')
			{
				return false;
			}
			if (tracks[1][1] != '6')
			{
				return false;
			}
			if (tracks[1].Substring(1, 3) != "636")
			{
				return false;
			}

			// Track1 Specific validation
			Match match = Regex.Match(tracks[0], @"^%[A-Za-z]{2}");
			if (!match.Success)
			{
				return false;
			}

			// Track1 Specific validation - It's not a type II card - Vailidate good format
			Match match2 = Regex.Match(tracks[0], @"^%B\d");
			if (match2.Success)
			{
				return false;
			}

			return true;
		}
	}
}
