using System;
using System.Text;

namespace SELVARIA.HealthCard
{
    /// <summary>
    /// Attribute defines parser type as well as optional priority, guid and other specified attributes.
    /// Can only be applied to classes scoped with IParser.
    /// Priority value - higher the value higher priority parser has.
    /// Guid value must be unique and overwrites/invalidates automatic parser GUID generation.
    /// Encoding - defines known text encoding, so it can be converted back from bytes to text using supported encoding value.
    /// </summary>
    [global::System.AttributeUsage((global::System.AttributeTargets.Class), Inherited = false, AllowMultiple = false)]
    sealed class HealthCardParserAttribute : Attribute, IParserAttribute
    {
        readonly string _version;
        /// <summary>
        /// The positional string becomes Version, the only value fixed at construction. ParserType
        /// is always HealthCard. The attribute is limited to one per class and is not inherited, so
        /// each parser class needs its own.
        /// </summary>
        public HealthCardParserAttribute(string positionalString)
        {
            this._version = positionalString;
        }

        public string Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Priority, Guid, CountryCode and JC are optional named arguments; if omitted they stay 0
        /// or null.
        /// </summary>
        public int Priority { get; set; }
        public string Guid { get; set; }
        /// <summary>
        /// DriversLicense, Passport
        /// </summary>
        public ParserType ParserType { get { return ParserType.HealthCard; } }
        public string CountryCode { get; set; }
        /// <summary>
        /// State code
        /// </summary>
        public string JC { get; set; }
    }
}
