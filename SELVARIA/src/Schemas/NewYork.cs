/*
 * For NY, accepts only licence numbers of exactly twenty characters after trimming. The first two
 * pass through Convert and the rest is kept.
 */
using System;

namespace SELVARIA.Schemas
{
	[Schema("NY")]
	internal class NewYork : Schema
	{
		public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
		{
			id = Trim(proxy.GetAnyValue("LicenseNumber", "CustomerIdNumber"));
			// Lengths from 9 to 19 and above 20 fail below.
			if (id.Length < 9)
			{
				return false;
			}
			
			if (id.Length == 20)
			{
	            id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);
			    return true;
			}
			else
			    return false;
		}
	}
}
