/*
 * Builds the Hawaii license number from the LicenseNumber or CustomerIdNumber value.
 */
using System;

namespace SELVARIA.Schemas
{
    [Schema("HI")]
    internal class Hawaii : Schema
    {
        public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
        {
            id = Trim(proxy.GetAnyValue(new string[] { 
                "LicenseNumber", 
                "CustomerIdNumber"}));
            // Returns false for any length other than exactly 10. At 10, the first two characters
            // go through Convert and the rest is kept.
            if (id.Length < 9)
            {
                return false;
            }
            if (id.Length == 10)
            {
                id =
                    Convert(id.Substring(0, 2)) +
                    id.Substring(2, id.Length - 2);
                return true;
            }
            return false;
        }
    }
}
