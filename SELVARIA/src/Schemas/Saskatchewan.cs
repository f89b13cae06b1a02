

/*
 * Schema registered under "SK" that adds nothing to its Canada base.
 */
namespace SELVARIA.Schemas
{
	[Schema("SK")]
	class Saskatchewan : Canada
	{
		public Saskatchewan()
			: base()
		{
		}
	}
}
