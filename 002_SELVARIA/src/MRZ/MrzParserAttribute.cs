using System;

namespace SELVARIA.MRZ
{
    /// <summary>
    /// Marks a class as an MRZ parser; one per class and not inherited, so subclasses must declare
    /// their own.
    /// </summary>
    [AttributeUsage( AttributeTargets.Class, Inherited = false, AllowMultiple = false )]
    sealed class MrzParserAttribute : Attribute, IParserAttribute
    {
        readonly string _version;

        /// <summary>
        /// The version string is the only required argument; the other properties are set as named
        /// arguments.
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

        public string JC
        {
            get;
            set;
        }
    }
}
