
/*
 * Schema registered under "NU" that adds nothing to its Canada base.
 */
namespace SELVARIA.Schemas
{
	[Schema("NU")]
	class Nunavut : Canada
	{
		public Nunavut()
			: base()
		{
		}
	}

}
