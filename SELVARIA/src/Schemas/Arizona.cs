/*
 * Arizona licence numbers of exactly 10 characters have their leading two digits turned into a
 * letter, so "0512345678" becomes "E12345678"; every other length returns false.
 */
namespace SELVARIA.Schemas
{
    //
    // Arizona
    //
    [SchemaAttribute("AZ")]
    internal class Arizona : Schema
    {
        public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
        {
            id = Trim(proxy.GetAnyValue("LicenseNumber", "CustomerIdNumber"));

            if (id.Length < 9)
            {
                return false;
            }

            if (id.Length == 10)
            {
                id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);
                return true;
            }
            return false;
        }
    }
}
