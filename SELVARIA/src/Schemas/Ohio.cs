/*
 * Builds the Ohio license number from LicenseNumber or CustomerIdNumber.
 */
using System;

namespace SELVARIA.Schemas
{
    [Schema("OH")]

    internal class Ohio : Schema
    {
        public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
        {
            id = Trim(proxy.GetAnyValue(new string[] { 
                "LicenseNumber", 
                "CustomerIdNumber"}));
            if (id.Length < 9)
            {
                return false;
            }
            // Only exactly 10 characters succeed. Characters 0-1 and 2-3 each pass through Convert
            // separately, and the last six are appended.
            if (id.Length == 10)
            {
                id =  Convert(id.Substring(0, 2)) +
                    Convert(id.Substring(2, 2)) +
                    id.Substring(4, id.Length - 4);
                return true;
            }
            return false;
        }
    }
}
