/*
 * Schema for ID type "NF" that keeps the Canada rules and changes only the license-number step.
 */
using System;

namespace SELVARIA.Schemas
{
    /// <summary>
    /// IDtype=NF
    /// </summary>
    [Schema("NF")]
    internal class Newfoundland : Canada
    {
        public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
        {
            id = Trim( proxy.GetAnyValue(new string[] { "LicenseNumber", "CustomerIdNumber" }));

            // Ids shorter than ten characters are rejected; longer ones have only their first two
            // characters passed through Convert.
            if (id.Length < 10)
            {
                return false;
            }
            id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);
            return true;
        }
    }
}
