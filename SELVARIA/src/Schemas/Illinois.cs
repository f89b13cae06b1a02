/*
 * For IL, accepts licence numbers of twelve or more characters after trimming. Only the first two
 * characters go through Convert, and the rest is kept as is.
 */
using System;

namespace SELVARIA.Schemas
{
	[Schema("IL")]
	internal class Illinois : Schema
	{
		public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
		{
			id = Trim(proxy.GetAnyValue("LicenseNumber", "CustomerIdNumber"));
			if (id.Length < 12)
			{
				return false;
			}
			id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);
			return true;
		}
	}
}
