/*
 * Metadata attribute for magnetic stripe parsers: version label, Priority (0 by default), Guid
 * (null by default), CountryCode and JC. ParserType is fixed to AamvaMagneticStripe. It may appear
 * once per class and is not inherited.
 */
using System;

namespace SELVARIA.MagneticStripe
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false,
	AllowMultiple = false)]
	sealed class MagneticStripeParserAttribute : Attribute, IParserAttribute
	{
		readonly string _version;
		int _priority = 0;
		string _guid = null;
		
		public MagneticStripeParserAttribute(string positionalString)
		{
			_version = positionalString;
		}
		
		public string Version { get { return _version; } }
		public int Priority { get { return _priority; } set { _priority = value; } }
		public string Guid { get { return _guid; } set { _guid = value; } }
		public String CountryCode { get; set; }
		public String JC { get; set; }
		public ParserType ParserType { get { return ParserType.AamvaMagneticStripe; } }
	}
}
