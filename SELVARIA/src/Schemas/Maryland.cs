/*
 * Maryland numbers need at least 13 characters; their first two digits then become a letter when
 * they lie between 01 and 26.
 */
namespace SELVARIA.Schemas
{
    [SchemaAttribute("MD")]
    internal class Maryland : Schema
    {
        public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
        {
            id = Trim(proxy.GetAnyValue("LicenseNumber", "CustomerIdNumber"));

            if (id.Length < 13)
            {
                return false;
            }

            id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);

            return true;
        }
    }
}
