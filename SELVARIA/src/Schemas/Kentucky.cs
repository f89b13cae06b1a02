/*
 * Normalizes a Kentucky license number read from LicenseNumber or CustomerIdNumber.
 */
using System;

namespace SELVARIA.Schemas
{
    [Schema("KY")]
    internal class Kentucky : Schema
    {
        public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
        {
            id = Trim(proxy.GetAnyValue(new string[] { 
                "LicenseNumber", 
                "CustomerIdNumber"}));
            // Any length of 9 or more succeeds, and only the first two characters pass through
            // Convert.
            if (id.Length < 9)
            {
                return false;
            }
            id =
                Convert(id.Substring(0, 2)) +
                id.Substring(2, id.Length - 2);
            return true;
        }
    }
}
