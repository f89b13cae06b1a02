/*
 * For MN, accepts licence numbers of thirteen or more characters. For magnetic-stripe input, the
 * last two characters move to the front first. For example, "123456789012AB" becomes
 * "AB123456789012". The first two then pass through Convert.
 */
using System;
using SELVARIA.MagneticStripe;

namespace SELVARIA.Schemas
{
	[Schema("MN")]
	internal class Minnesota : Schema
	{
		public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
		{
			id = Trim(proxy.GetAnyValue("LicenseNumber", "CustomerIdNumber"));
			if (id.Length < 13)
			{
				return false;
			}
			// Truncated MNs have different order for first 2 symbols.
			if (proxy.ParserType == typeof(MagneticStripeParserAttribute))
			    id = id.Substring(id.Length - 2, 2) + id.Substring(0, id.Length - 2);
			id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);
			return true;
		}
	}
}
