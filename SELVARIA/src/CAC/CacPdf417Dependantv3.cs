/*
 * Registers the version 3 dependant parser; DependantBaseCacPaser, given "3", supplies every
 * behaviour.
 */
using System;
using SELVARIA.Properties;

namespace SELVARIA.CAC
{
	[CACPDF417Parser("Common Access Card v3",
		Priority = 1,
		Guid = "{B9BFDBC7-A326-4D86-AF47-F553DD6DA14E}")]
	public class CacPdf417Dependantv3 : DependantBaseCacPaser
	{
		public CacPdf417Dependantv3()
			: base("3")
		{
		}
	}
}
