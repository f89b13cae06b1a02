/*
 * Parses the sponsor layout of Common Access Card barcode text. The constructor picks the element
 * map by version. Parse checks the header, slices the fields, and rejects records whose IsSponsor
 * field is not "1". Every failure inside Parse, including a non-sponsor record, returns null
 * instead of throwing.
 */
using System.Collections.Generic;

namespace SELVARIA.CAC
{
    public abstract class SponsorBaseCacPaser : BaseCacPaser
    {
        protected SponsorBaseCacPaser(string version)
            : base(version)
        {
            // Only "1" and "2" pick their own maps; every other version string falls back to the
            // V3 map.
            switch (version)
            {
                case "1":
                    _elements = DataElementMap(
                        CommonAccessCardResources.CacPDF417_TextData_Sponsor_V1);
                    break;
                case "2":
                    _elements = DataElementMap(
                        CommonAccessCardResources.CacPDF417_TextData_Sponsor_V2);
                    break;
                default:
                    _elements = DataElementMap(
                        CommonAccessCardResources.CacPDF417_TextData_Sponsor_V3);
                    break;
            }
        }
        public override ParserResult Parse(string normalizedText, string scannedText)
        {
            _fields = new Dictionary<string, string>();
            _fields_desc = new Dictionary<string, string>();
            _found_bar_codes = new Dictionary<string, string>();

            // Added before ParseText, so an element named SPEC in the map would make Add throw and
            // the parse return null.
            _fields.Add("SPEC", "Common Access Card v" + _version);

            _source = normalizedText;
            // Saved so that the early non-sponsor return and the Error calls can restore the
            // indent however many increments have run.
            int indent = System.Diagnostics.Debug.IndentLevel;
            try
            {
                System.Diagnostics.Debug.IndentLevel++;
                ParseHeader(normalizedText);
                System.Diagnostics.Debug.IndentLevel--;

                System.Diagnostics.Debug.IndentLevel++;
                ParseText();
                if (!IsSponsor())
                {
                    System.Diagnostics.Debug.IndentLevel = indent;
                    return null;
                }
                ModifyHeight();
                System.Diagnostics.Debug.IndentLevel--;

                var presenter = new IdentityCardPresenter(_fields);
                return new ParserResult(presenter, _fields.Keys, _failed);
            }
            catch (ParserException ex)
            {
                Error(indent, ex);
                return null;
            }
            catch (System.Exception ex)
            {
                Error(indent, ex);
                return null;
            }
        }
    }
}
