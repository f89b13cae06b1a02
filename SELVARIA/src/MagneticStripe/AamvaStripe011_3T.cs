/*
 * Parses a three-track magnetic stripe read. A regular expression splits the text into tracks, and
 * ValidateFormat checks the track 2 prefix. The AamvaStipeBase field parsers then run in a fixed
 * order before CreateResult builds the result. A failed split or check returns null, and any
 * exception is passed to AamvaStipeBase.Error before null is returned.
 */
using System.Text.RegularExpressions;

namespace SELVARIA.MagneticStripe
{
	/*
	* DL type II: Tracks 1, 2 and 3
	*/
	[MagneticStripeParser("AAMVA DL/ID 2000",
		Priority = 1,
		Guid = "{A9DBD346-0CF0-4eae-95A2-2222DC807DED}")]
	sealed class AamvaStripe011_3T : AamvaStipeBase, IParser
	{
		public ParserResult Parse(string normalizedText, string scannedText)
		{
			Init();
			try
			{
				// The '?' separators are matched but kept out of the captured tracks. Greedy
				// groups let earlier '?' characters fall inside the tracks.
				Match match = Regex.Match(normalizedText, @"^(%.+)\?(;.+)\?(%.+)$",  RegexOptions.Compiled);
				// A dot never matches a line feed, so text with the tracks on separate lines fails
				// here. For %AB?;636012=99?%XY? the tracks are %AB, ;636012=99 and %XY?, so track
				// 3 keeps its final question mark.
				if (match.Success)
				{
					_track1 = match.Groups[1].Value;
					_track2 = match.Groups[2].Value;
					_track3 = match.Groups[3].Value;
				}
				else
				{
					return null;
				}

				if (!ValidateFormat(new string[] { _track1, _track2, _track3 }))
				{
					return null;
				}

				ParseLicenseNumber();
				ParseName();
				ParseGender();
				ParseAddress();
				ParseBirthdate();
				ParseJurisdictionCode();
				ParseCity();
				ParsePostalCode();
				ParseIIN();
				ParseExpirationDate();
				ParseEndorsements();
				ParseClass();
				ParseRestrictions();
				ParseHeight();
				ParseWeight();
				ParseEyeColor();
				ParseHairColor();

				return CreateResult();
			}
			catch (System.Exception ex)
			{
				AamvaStipeBase.Error(System.Diagnostics.Debug.IndentLevel, ex);
				return null;
			}
		}

		protected override bool ValidateFormat(string[] tracks)
		{
			// Track 2 must begin with ;636. A track 2 of two or three characters that begins ;6
			// makes Substring throw, which Parse turns into null.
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

			return true;
		}

		protected override void ParsePostalCode()
		{
			// For some states can be 9 digits long
			Match match = Regex.Match(_track3, @"^%.{2}(?<postalcode>\d{5,9})");
			// The pattern skips % and two characters, then takes 5 to 9 digits greedily:
			// %AB902101234 gives 90210-1234, while %AB90210 followed by a space gives 90210.
			if (match.Success)
			{
				string postalCode = match.Groups["postalcode"].Value.Trim();
				if (!string.IsNullOrEmpty(postalCode))
				{
					if (postalCode.Length == 9)
					{
						postalCode = postalCode.Insert(5, "-");
					}
					_fields.Add(AamvaFields.MailingPostalCode, postalCode);
					return;
				}
			}
			// Reached when track 3 has fewer than five digits at that place.
			AddFailed(AamvaFields.MailingPostalCode);
		}
	}
}
