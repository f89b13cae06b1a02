/*
 * Parses a three-track AAMVA DL/ID 2000 magnetic stripe. Parse splits normalizedText at line
 * breaks, cleans the pieces into tracks and checks them with ValidateFormat. It then stores tracks
 * 1 to 3 for the inherited field parsers and runs those parsers in turn before building the
 * result. Any exception is passed to Error and gives null.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using SELVARIA.AamvaPDF417;
using SELVARIA.MagneticStripe;

#endregion

namespace SELVARIA.MagneticStripe
{
    [MagneticStripeParser("AAMVA DL/ID 2000 AR", Priority = 1, Guid = "{A502641B-34A5-46BF-BC71-B55E81450069}")]
    internal sealed class AamvaStripe018_3T : AamvaStipeBase, IParser
    {
        /// <summary>
        /// Parses track 1.
        /// </summary>
        public ParserResult Parse(string normalizedText, string scannedText)
        {
            Init();

            try
            {
                List<string> tracks =
                    Methods.CleanupTracks(Regex.Split(normalizedText, @"\r\n|\n\n|\r|\n"));
                if (!ValidateFormat(tracks.ToArray()))
                {
                    return null;
                }

                _track1 = tracks[0];
                // Drops the first two characters of track 2 and puts back the leading ';', so
                // ";X636..." becomes ";636...".
                _track2 = ';' + tracks[1].Substring(2);
                _track3 = tracks[2];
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
            catch (Exception ex)
            {
                Error(Debug.IndentLevel, ex);
                return null;
            }
        }

		protected override bool ValidateFormat(string[] tracks)
		{
			// Track 2 must begin with ';' and carry 636 at indices 2 to 4.
			if (tracks[1][0] != ';')
			{
			    return false;
			}
			if (tracks[1][2] != '6')
			{
			    return false;
			}
			if (tracks[1].Substring(2, 3) != "636")
			{
			    return false;
			}
            if (tracks.Length < 3)
			{
			    return false;
			}
            // Track 1 must open with '%' followed by two letters, for example "%XY".
            var match = Regex.Match(tracks[0], @"^%[A-Za-z]{2}");
            if (!match.Success)
			{
			    return false;
			}
            match = Regex.Match(tracks[0], @"^%B\d");
            if (match.Success)
            {
                return false;
            }
		    return true;
		}

    }
}
