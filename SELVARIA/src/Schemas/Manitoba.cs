/*
 * Gives MB the Canada schema rules unchanged.
 */
namespace SELVARIA.Schemas
{
	[Schema("MB")]
	internal class Manitoba : Canada
	{
	}
}
