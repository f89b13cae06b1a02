/*
 * Registers the version 3 sponsor parser; SponsorBaseCacPaser, given "3", supplies every
 * behaviour.
 */
using System;
using SELVARIA.Properties;

namespace SELVARIA.CAC
{
	[CACPDF417Parser("Common Access Card v3",
		Priority = 1,
		Guid = "{CAEE6508-805A-4E05-B3E1-4D32F48A65B1}")]
	public class CacPdf417SponsorV3 : SponsorBaseCacPaser
	{
		public CacPdf417SponsorV3()
			: base("3")
		{
		}
	}
}
