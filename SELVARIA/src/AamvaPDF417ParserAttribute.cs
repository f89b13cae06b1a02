/*
 * Marks a class as an AAMVA PDF417 parser and carries its version label, Priority (0 by default),
 * Guid (null by default) and optional CountryCode and JC. ParserType is fixed to AamvaPDF417. It
 * may appear once per class and is not inherited.
 */
using System;

namespace SELVARIA
{

	[AttributeUsage(AttributeTargets.Class, Inherited = false,
	AllowMultiple = false)]
	sealed class AamvaPDF417ParserAttribute : Attribute, IParserAttribute
	{
		readonly string _version;
		int _Priority = 0;
		string _Guid = null;

		public AamvaPDF417ParserAttribute(string positionalString)
		{
			_version = positionalString;
		}

		public string Version { get { return _version; } }
		public int Priority { get { return _Priority; } set { _Priority = value; } }
		public string Guid { get { return _Guid; } set { _Guid = value; } }
		public String CountryCode { get; set; }
		public String JC { get; set; }
		public ParserType ParserType { get { return ParserType.AamvaPDF417; } }
	}
}
