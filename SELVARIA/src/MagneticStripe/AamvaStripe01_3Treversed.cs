using System;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using SELVARIA.Properties;

namespace SELVARIA.MagneticStripe
{
    /// <summary>
    /// 
    /// http://zion.dnd.utexas.edu/CS307/bar801.pdf
    /// Aamva 2000 DL ID Standard
    /// 
    /// 8.2.310  Three Track Magnetic Stripe Encoding Specification
    /// 8.2.4    DoD ID Card - ANSI formatted Magnetic Stripe - Track 2 (data standards)
    /// http://www.dtic.mil/whs/directives/corres/pdf/129501r_040812/129501r.pdf
    /// </summary>
    [MagneticStripeParser("AAMVA DL/ID 2000", Priority = 2, Guid = "{D41A226D-F666-445f-BFC0-A0BCEE0841E8}")]
    sealed class AamvaStripe01_3Treversed : AamvaStipeBase, IParser
    {


        public ParserResult Parse(string normalizedText, string scannedText)
        {
            this.Init();
            try
            {
                // Lines are split on CRLF, a double LF, CR or LF. Lines of one character or less
                // and CR/LF-only lines are dropped, so blank lines do not shift track positions.
                var tracks = Methods.CleanupTracks(Regex.Split(normalizedText, "\r\n|\n\n|\r|\n"));
                if (!ValidateFormat(new[] { tracks[2], tracks[1], tracks[0] })) return null;

                // Tracks are stored in reverse: the third remaining line is track 1 and the first
                // is track 3. Fewer than three lines throws, and the catch returns null.
                this._track1 = tracks[2];
                this._track2 = tracks[1];
                this._track3 = tracks[0];

                ParseLicenseNumber();// => DLL 5
                ParseName(); //DAA => DCS + DAC + DAD
                ParseGender(); // => DBC
                ParseAddress(); //DAG + DAI + DAJ + DAK + DAE
                ParseBirthdate(); // => DBB
                ParseJurisdictionCode(); //DAJ

                ParseCity(); //DAI
                ParsePostalCode(); //DAK

                ParseIIN(); //DIN
                ParseExpirationDate(); // => DBA
                ParseEndorsements(); //DCI
                ParseClass(); //DCA
                ParseRestrictions();// => DCM
                ParseHeight(); // => DAW
                ParseWeight(); //DAX
                ParseEyeColor(); // => DAY
                ParseHairColor(); // => DAZ

                return CreateResult();
            }
            catch (Exception e)
            {
                Error(Debug.IndentLevel, e);
                return null;
            }
        }
    }
}
