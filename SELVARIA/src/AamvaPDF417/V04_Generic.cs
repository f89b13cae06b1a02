using System;
using System.Collections.Generic;
using System.Diagnostics;
using SELVARIA.Properties;

namespace SELVARIA.AamvaPDF417
{
    /// <summary>
    /// PDF 417
    /// AAMVA DL/ID-2000 (Standard AAMVA, 09 August 2000 - Resolution HSC-3. DL/ID-2000 specifies that licenses should be issued with PDF417 2D barcodes.
    /// http://www.ncm.state.nc.us/GFX_Content/SFX_Security_Features/2D-39-high.pdf
    /// http://www.aamva.org/Images/IDSpecification/Library/DL-ID-StdCard1.JPG 
    /// 
    /// http://www.azmva.gov/medialibrary/file/AZMVA-FTP-External-drivers-SPEC.pdf
    /// </summary>
    [AamvaPDF417Parser("AAMVA DL/ID 2009", Priority = 1, Guid = "{6BE67AD0-D9DF-49D6-822F-55FBCD154786}")]
    sealed class V04_Generic : AamvaBase, IParser
    {
        /// <summary>
        /// Both maps are filled in the constructor from the Aamva2D04Hawaii resource lists.
        /// </summary>
        Dictionary<string, string> mandatory;
        Dictionary<string, string> optional;
        private int jurisdiction_version_number;
        /// <summary>
        /// Unlike V01_AB, codes and names are trimmed, so CRLF lines still match, and a repeated
        /// code keeps its first field name instead of throwing. Every non-empty line still needs a
        /// tab.
        /// </summary>
        private Dictionary<string, string> DataElementMap(string list)
        {
            var fields_desc = new Dictionary<string, string>();
            string[] mandatorycodes = list.Split(new char[] { '\n' });

            foreach (string md in mandatorycodes)
            {
                if (!string.IsNullOrEmpty(md))
                {
                    string[] fd = md.Split('\t');
                    var key = fd[0].Trim();
                    var val = fd[1].Trim();
                    if (!fields_desc.ContainsKey(key))
                      fields_desc.Add(key, val);
                }
            }
            return fields_desc;
        }

        /// <summary>
        /// {6BE67AD0-D9DF-49D6-822F-55FBCD154786}
        /// </summary>
        /// <param name="normalizedText"></param>
        /// <param name="scannedText"></param>
        /// <returns></returns>
        public ParserResult Parse(string normalizedText, string scannedText)
        {
            // Reset per parse, so a reused instance never mixes results from two scans.
            _fields = new Dictionary<string, string>();
            _failed = new List<string>();
            fields_desc = new Dictionary<string, string>();
            found_bar_codes = new Dictionary<string, string>();
            _fields.Add("SPEC", "AAMVA DL/ID 2005");
            source = normalizedText;


            // Saved so either catch can restore the level when a step throws between an increment
            // and its decrement.
            var indent = Debug.IndentLevel;
            try
            {
                Debug.IndentLevel++;
                this.ParseHeader();
                Debug.IndentLevel--;


                // This is the AamvaBase implementation. It relies on the separators and entry
                // count set by ParseHeader, so the order must stay.
                this.CreateDictionary();

                Debug.IndentLevel++;
                this.ParseFields(mandatory, true);
                Debug.IndentLevel--;


                Debug.IndentLevel++;
                this.ParseFields(optional, false);
                Debug.IndentLevel--;


                var result = new IdentityCardPresenter(this._fields);
                return new ParserResult(result, this._fields.Keys, this._failed);
            }
            catch (ParserException)
            {
                Debug.IndentLevel = indent;
                return null;
            }
            catch (Exception)
            {
                Debug.IndentLevel = indent;
                return null;
            }
        }

        /// <summary>
        /// A field name already filled keeps its first value. Mandatory values therefore win over
        /// optional codes that map to the same name, and duplicates never throw.
        /// </summary>
        private void ParseFields(Dictionary<string, string> codes, bool mandatory)
        {
            string value;
            foreach (string key in codes.Keys)
            {
                if (found_bar_codes.ContainsKey(key) && found_bar_codes.TryGetValue(key, out value))
                {
                    string field_name = codes[key];
                    if (!_fields.ContainsKey(field_name))
                    {
                        _fields.Add(field_name, value);
                    }
                }
                else if (mandatory)
                {
                    _failed.Add(codes[key]);
                }
            }
        }

        /// <summary>
        /// The element maps are built per instance, at construction.
        /// </summary>
        public V04_Generic()
            : base(21, 4)
        {
            this.mandatory = DataElementMap(Resources.Aamva2D04HawaiiMandatoryElements);
            this.optional = DataElementMap(Resources.Aamva2D04HawaiiOptionalElements);
        }

        /// <summary>
        /// Parse Header keys/values
        /// </summary>
        private void ParseHeader()
        {
            // Header layout: '@', three separator characters, file type at 4, IIN at 9, AAMVA
            // version at 15, jurisdiction version at 17 and entry count at 19, each two digits.
            // Unlike V01_AB, no padding is trimmed before conversion.
            if (this.source[0] != '@')
            {
                throw new ParserException(Resources.ComplianceIndicatorNotFound);
            }
            this.data_element_separator = this.source[1];
            this.record_separator = this.source[2];
            this.segment_terminator = this.source[3];
            this.file_type = this.source.Substring(4, 5);
            this._fields.Add("IIN", this.source.Substring(9, 6));

            int code = this.aamva_version_number;

            code = Convert.ToInt32(this.source.Substring(15, 2));
            jurisdiction_version_number = Convert.ToInt32(source.Substring(17, 2));
            number_of_entries = Convert.ToInt32(source.Substring(19, 2));
            // A zero or negative count is raised to 1, so at least one designator is examined.
            if (number_of_entries <= 0)
            {
                number_of_entries = 1;
            }

        }

        //Description-----FL
        //Driver License––DCADL
        //Class-----DCAC

        //N/A NCIC Offense Code––O
        //N/A Alien Registration-----AR
        //Class of Vehicle - Permitted-----DCALP
        //Exp Date-----DBA-> DateOfExpiry
        //Control Number-----DBE
        //Age-----DAW
        //N/A Virtual Code-----Virtual Code
        //Sex-----DBC-> Gender
        //Organ Donor-----DDK -> IsDonor
        //4 DMS-----DDE4

        //DUNS#-----DUNS
        //ID Name-----DCQ-DCO
        //First Name-----DAC (Given)
        //Last Name-----DCS (Family)
        //Middle Name-----DAD (Other)-D
        //N/A ID #-----ID#
        //N/A Alias Driver License Suffix-----ADLS
        //N/A Alias Last Name-----ALN
        //N/A Alias First Name-----AFN
        //N/A Alias Middle Name-----AMN
        //Class-----DCM

        //Restrictions-----DCB*
        //Endorsements-----DCI * – DCIA ……….
        //Vehicle Class-----DCV
        //N/A Exam Number-----EXM
        //N/A Exam Type-----EXMT
        //DOB-----DBB
        //Height-----DAU
        //Weight-----DAY
        //Eyes-----DAS
        //Hair-----DAR

        //N/A Sequence #-----SN
        //N/A Organs.-----ORG
        //N/A Alcohol Restr.-----ARC
        //Lic. Office State-----LSO
        //StreetNum+StreetName-----DAG’ ’DAH
        //N/A Address Line 2-----DAH
        //N/A Address Line 2-----DAI
        //N/A Address Line 2-----DAJ
        //Address State-----DAS
        //Zip Code-----DAK
        //Issue Date-----DBD
        //N/A Original Issue Date-----DDD
        //N/A Current Lic.Status-----DLD
        //N/A Driver Lic.State-----DCF
        //Country-----DCG
        //N/A ID Status-----DDC
        //N/A ID Type-----DDB
        //N/A ID Document Type-----DDT
    }
}
