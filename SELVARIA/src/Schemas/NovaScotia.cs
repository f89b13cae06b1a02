/*
 * Registers Nova Scotia under "NS", with every rule inherited from Canada.
 */
namespace SELVARIA.Schemas
{
    [Schema("NS")]
    internal class NovaScotia : Canada
    {
    }
}
