/*
 * Gives AB the Canada schema rules unchanged.
 */
namespace SELVARIA.Schemas
{
	[Schema("AB")]
	internal class Alberta : Canada
	{
	}
}
