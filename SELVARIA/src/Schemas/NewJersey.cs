/*
 * New Jersey schema: a trimmed license or customer ID number of at least 15 characters is
 * accepted, with its first two characters rewritten by Convert.
 */
using System;


namespace SELVARIA.Schemas
{
	[SchemaAttribute("NJ")]
    class NewJersey : Schema
    {
        public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
		{
			id = Trim(proxy.GetAnyValue(new string[] { AamvaFields.LicenseNumber, "CustomerIdNumber" }));
			if (id.Length < 15)
			{
				return false;
			}
			id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);
			return true;
		}
	}
}
