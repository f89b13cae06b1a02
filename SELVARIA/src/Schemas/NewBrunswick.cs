/*
 * Registers schema code NB; all of its behaviour comes from Canada.
 */
namespace SELVARIA.Schemas
{
    [Schema("NB")]
    class NewBrunswick : Canada
    {
    }
}
