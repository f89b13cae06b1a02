/*
 * Indiana schema: the trimmed license or customer ID number is accepted only at exactly 11
 * characters, with its first two characters rewritten by Convert and the rest kept.
 */
using System;

namespace SELVARIA.Schemas
{
	[SchemaAttribute("IN")]
    class Indiana : Schema
    {
        public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
		{
			id = Trim(proxy.GetAnyValue(new string[] { AamvaFields.LicenseNumber, "CustomerIdNumber" }));
			if (id.Length < 10)
			{
				return false;
			}
			
			if (id.Length == 11)
			{
				id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
