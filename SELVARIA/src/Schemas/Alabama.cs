/*
 * Gives the AL jurisdiction its own licence-number and name rules on top of Schema. The licence
 * number is accepted only at exactly eight characters after trimming. Each name part comes from
 * the "Name" field when it splits into five comma-separated parts: first, middle, prefix (the
 * poutix group), last and suffix. For example, "JOHN,Q,,DOE,JR" gives JOHN, Q, an empty prefix,
 * DOE and JR. Each name method matches independently and falls back to the base rule when the
 * pattern fails.
 */
using System;
using System.Text.RegularExpressions;

namespace SELVARIA.Schemas
{
    [SchemaAttribute("AL")]
	internal class Alabama : Schema
    {
        /// <summary>
        /// First and last names must be non-empty, while the middle, prefix and suffix may be
        /// empty. Exactly four commas are required.
        /// </summary>
        const string namePattern = "^(?<fn>[^,]+),(?<mn>[^,]*),(?<poutix>[^,]*),(?<ln>[^,]+),(?<suffix>[^,]*)$";
        
        public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
        {
			id = Trim(proxy.GetAnyValue("LicenseNumber", "CustomerIdNumber"));
			// Together with the check below, lengths 7 and 9 or more also fail, so only eight
			// characters succeed.
			if (id.Length < 7)
			{
				return false;
			}
			
			if (id.Length == 8)	
			{
			    // For example, "AB123456" becomes Convert("AB") followed by "123456".
			    id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);
			    return true;
			}
			else
		    {
			    return false;
			}
		}

		public override bool FirstName(IdentityCardPresenter proxy, ref string fn)
		{
			string name = proxy.GetAnyValue("Name");
            Match nameMatch = Regex.Match(name, namePattern);
            if (nameMatch.Success)
            {
                fn = nameMatch.Groups["fn"].Value;
                return true;
            }
            return base.FirstName(proxy, ref fn);
		}

		public override bool LastName(IdentityCardPresenter proxy, ref string ln)
		{
			string name = proxy.GetAnyValue("Name");
            Match nameMatch = Regex.Match(name, namePattern);
            if (nameMatch.Success)
            {
                ln = nameMatch.Groups["ln"].Value;
                return true;
            }
            return base.LastName(proxy, ref ln);
		}

		public override bool MiddleName(IdentityCardPresenter proxy, ref string mn)
		{
			string name = proxy.GetAnyValue("Name");
            Match nameMatch = Regex.Match(name, namePattern);
            if (nameMatch.Success)
            {
                mn = nameMatch.Groups["mn"].Value;
                return true;
            }
            return base.MiddleName(proxy, ref mn);
		}

		public override bool NameSuffix(IdentityCardPresenter proxy, ref string result)
		{
			string name = proxy.GetAnyValue("Name");
            Match nameMatch = Regex.Match(name, namePattern);
            if (nameMatch.Success)
            {
                result = nameMatch.Groups["suffix"].Value;
                return true;
            }
            return base.NameSuffix(proxy, ref result);
		}

		public override bool NamePrefix(IdentityCardPresenter proxy, ref string result)
		{
			string name = proxy.GetAnyValue("Name");
            Match nameMatch = Regex.Match(name, namePattern);
            if (nameMatch.Success)
            {
                result = nameMatch.Groups["poutix"].Value;
                return true;
            }
            return base.NamePrefix(proxy, ref result);
		}
    }
}
