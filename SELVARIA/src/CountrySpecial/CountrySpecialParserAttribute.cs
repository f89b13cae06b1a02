using System;

namespace SELVARIA.CountrySpecial
{
	/// <summary>
	/// Marks a parser of one country's own card format; it may be applied once and is not inherited.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false,
	AllowMultiple = false)]
	sealed class CountrySpecialParserAttribute : Attribute, IParserAttribute
	{
		readonly string _version;

		public CountrySpecialParserAttribute(string positionalString)
		{
			_version = positionalString;
		}

		public string Version { get { return _version; } }
		public int Priority { get; set; }
		public string Guid { get; set; }
		public String CountryCode { get; set; }
		/// <summary>
		/// Always reports CountrySpecial.
		/// </summary>
		public ParserType ParserType { get { return ParserType.CountrySpecial; } }
	}
}
