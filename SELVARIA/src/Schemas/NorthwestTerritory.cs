/*
 * Registers schema code NT; all of its behaviour comes from Canada.
 */
namespace SELVARIA.Schemas
{
    [Schema("NT")]
    class NorthwestTerritory : Canada
    {
    }
}
