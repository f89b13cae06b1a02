/*
 * For NE, accepts any licence number of four or more characters and passes its first two through
 * Convert.
 */
using System;

namespace SELVARIA.Schemas
{
	[Schema("NE")]
	internal class Nebraska : Schema
	{
		public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
		{
			id = Trim(proxy.GetAnyValue("LicenseNumber", "CustomerIdNumber"));
			if (id.Length < 4)
			{
				return false;
			}
			id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);
			return true;
		}
	}
}
