/*
 * California numbers of at least 8 characters get their first two digits converted, so "01234567"
 * gives "A234567".
 */
namespace SELVARIA.Schemas
{
    [SchemaAttribute("CA")]
    internal class California : Schema
    {
        public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
        {
            id = Trim(proxy.GetAnyValue("LicenseNumber", "CustomerIdNumber"));

            if (id.Length < 8)
            {
                return false;
            }

            id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);

            return true;
        }
    }
}
