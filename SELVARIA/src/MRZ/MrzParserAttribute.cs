using System;
using System.Text;

namespace SELVARIA.MRZ
{
    /// <summary>
    /// Marks a class as an MRZ parser; one per class and not inherited, so subclasses must declare
    /// their own.
    /// Attribute defines parser type as well as optional priority, guid and other specified attributes.
    /// Can only be applied to classes scoped with IMrzParser.
    /// Priority value - higher the value higher priority parser has.
    /// Guid value must be unique and overwrites/invalidates automatic parser GUID generation.
    /// Encoding - defines known text encoding, so it can be converted back from bytes to text using supported encoding value.
    /// </summary>
    [global::System.AttributeUsage((global::System.AttributeTargets.Class), Inherited = false, AllowMultiple = false)]
    sealed class MrzParserAttribute : Attribute, IParserAttribute
    {
        readonly string _version;
        /// <summary>
        /// The version string is the only required argument; the other properties are set as named
        /// arguments.
        /// The positional string becomes Version, the only value fixed at construction. ParserType
        /// is always Mrz. The attribute is limited to one per class and is not inherited, so
        /// derived parsers need their own.
        /// </summary>
        public MrzParserAttribute( string positionalString )
        {
            // This is a positional argument

            _version = positionalString;
        }

        public string Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Priority, Guid, CountryCode and JC are optional named arguments; if omitted they stay 0
        /// or null.
        /// </summary>
        public int Priority
        {
            get;
            set;
        }

        public string Guid
        {
            get;
            set;
        }

        /// <summary>
        /// DriversLicense, Passport
        /// </summary>
        public ParserType ParserType
        {
            // Fixed, so every class carrying this attribute is treated as an MRZ parser.
            get { return ParserType.MRZ; }
        }

        public string CountryCode
        {
            get;
            set;
        }

        /// <summary>
        /// State code
        /// </summary>
        public string JC
        {
            get;
            set;
        }
    }
}
