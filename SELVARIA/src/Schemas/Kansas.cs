/*
 * Kansas schema (KS) whose license check accepts only ten-character identifiers and rewrites their
 * first two characters through Convert.
 */
using System;

namespace SELVARIA.Schemas
{
    [Schema("KS")]
    class Kansas : Schema
    {
        public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
        {
            id = Trim(proxy.GetAnyValue("LicenseNumber", "CustomerIdNumber"));

            // Nine-character IDs pass this check but still return false below, so only length 10
            // succeeds; id keeps the trimmed value either way.
            if (id.Length < 9)
                return false;

            if (id.Length == 10)
            {
                id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);

                return true;
            }
            return false;
        }
    }
}
