/*
 * Labrador rule on top of the Canada schema, reading LicenseNumber or CustomerIdNumber.
 */
using System;

namespace SELVARIA.Schemas
{
    [Schema("LB")]
    internal class Labrador : Canada
    {
        public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
        {
            id = Trim(proxy.GetAnyValue(new string[] { 
                "LicenseNumber", 
                "CustomerIdNumber"}));
            // Needs at least 10 characters. The first two pass through Convert and the rest is
            // appended unchanged.
            if (id.Length < 10)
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
