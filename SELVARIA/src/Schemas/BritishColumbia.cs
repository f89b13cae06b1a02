/*
 * Registers schema code BC; all of its behaviour comes from Canada.
 */
namespace SELVARIA.Schemas
{
    [Schema("BC")]
    class BritishColumbia : Canada
    {
    }
}
