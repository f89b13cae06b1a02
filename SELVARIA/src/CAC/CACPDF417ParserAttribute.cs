/*
 * Attribute that marks a class as a Common Access Card PDF417 parser. It carries a version string
 * set at construction, plus settable Priority, Guid, CountryCode and JC values; ParserType is
 * fixed to CommonAccessCard.
 */
using System;

namespace SELVARIA.CAC
{
    /// <summary>
    /// Allowed once per class and not inherited by subclasses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class CACPDF417ParserAttribute : Attribute, IParserAttribute
    {
        private readonly string _version;

        private int _priority;

        public string Version
        {
            get { return _version; }
        }

        public int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        public ParserType ParserType
        {
            get { return ParserType.CommonAccessCard; }
        }

        private string _guid;

        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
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

        public CACPDF417ParserAttribute(string version)
        {
            this._version = version;
        }
    }
}
