/*
 * Recognises a two-track stripe text whose track 2 starts with ";636" and whose track 1 starts
 * with '%' and two letters, then lets the inherited extractors build the result. Unlike
 * AamvaStripe01_1T, it applies no further track 1 test.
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
		Guid = "{008D85A7-EA17-4AC5-9D0C-96F12557AB5D}")]
	internal sealed class AamvaStripe011_2T : AamvaStipeBase, IParser
	{
		public ParserResult Parse(string normalizedText, string scannedText)
		{
			Init();
			try
			{
				// The greedy .+ ends track 1 at the last '?' directly followed by ';'. A \n inside
				// the text makes the match fail, since '.' does not match it.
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

		protected bool ValidateFormat(string[] tracks)
		{
			if (tracks[1][0] != ';')
			{
				return false;
			}
			if (tracks[1][1] != '6')
			{
				return false;
			}
			// A track 2 of two or three characters throws here, and the catch in Parse turns that
			// into null.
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

			return true;
		}
	}
}
