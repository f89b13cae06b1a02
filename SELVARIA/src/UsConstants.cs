// Characters, prefixes and field keys of the AAMVA formats, shared by the parsers and schemas.
namespace SELVARIA
{
    /// <summary>
    /// Constants of the AAMVA stripe and PDF417 formats and the field keys they fill.
    /// </summary>
    internal static class UsConstants
    {
        public const char TrackIdentifier2 = ';';
        public const char IndustryIdentifier = '6';
        public const string MajorIndustyIdentifier = "636";
        public const char MagicCookie = '@';
        public const char RecordSeparator = '\x1E';
        public const char HorizontalTabulationCharacter = '\t';
        public const char LineFeedCharacter = '\n';

        public const string IIN = "IIN";
        public const string LicenseNumber = "LicenseNumber";
        public const string CustomerIdNumber = "CustomerIdNumber";

        /// <summary>
        /// Jurisdiction codes the schemas are registered under.
        /// </summary>
        public static class Jurisdiction
        {
            public const string Wisconsin = "WI";
            public const string Florida = "FL";
            public const string Quebec = "QC";
            public const string PrinceEdwardIsland = "PE";
        }
    }
}
