using SELVARIA;
namespace SELVARIA.Schemas
{
	internal class Canada : Schema
	{
		public override bool Address1(SELVARIA.IdentityCardPresenter proxy, ref string address)
		{
			address = CleanUpAddress(proxy, address);
			return true;
		}
		
		/// <summary>
		/// Removes the longest city/jurisdiction/postal-code tail first, so the shorter patterns
		/// after it only match what is left.
		/// </summary>
		protected string CleanUpAddress(SELVARIA.IdentityCardPresenter proxy, string address)
		{
			// With no city there is no tail to remove, and " " alone would take every space out.
			if (string.IsNullOrEmpty(proxy.City))
			{
				return address.Trim(IdentityCardPresenter.nameSeparators);
			}
			return address.Replace(" " + proxy.City + " " + proxy.JurisdictionCode + " " + proxy.PostalCode, "")
					.Replace(" " + proxy.City + " " + proxy.JurisdictionCode, "")
					.Replace(" " + proxy.City, "")
					.Trim(IdentityCardPresenter.nameSeparators);
		}
	}
}
