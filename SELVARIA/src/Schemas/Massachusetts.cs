/*
 * For MA, accepts only licence numbers of exactly ten characters after trimming. The first two
 * pass through Convert and the last eight are kept.
 */
using System;

namespace SELVARIA.Schemas
{
	[Schema("MA")]
	internal class Massachusetts : Schema
	{
		public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
		{
			id = Trim(proxy.GetAnyValue("LicenseNumber", "CustomerIdNumber"));
			// Lengths 9 and 11 or more fail as well, below.
			if (id.Length < 9)
			{
				return false;
			}
			
			if (id.Length == 10)
			{
                id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);
				return true;
			}
			else
				return false;
			
		}
	}
}
