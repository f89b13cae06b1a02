/*
 * Colorado licence numbers of 2 to 8 characters get their first two digits converted to a letter.
 * For AAMVA PDF417 results, each name part comes from its own field. When that field is empty, it
 * comes from the tokens of Name after the suffix is removed. Other parser types fall back to
 * Schema, which returns false.
 */
namespace SELVARIA.Schemas
{
    [SchemaAttribute("CO")]
    internal class Colorado : Schema
    {
        public override bool LicenseNumber(IdentityCardPresenter proxy, ref string id)
        {
            id = Trim(proxy.GetAnyValue("LicenseNumber", "CustomerIdNumber"));

            if(id.Length <2)
                return false;

            if (id.Length < 9)
            {
                id = Convert(id.Substring(0, 2)) + id.Substring(2, id.Length - 2);

                return true;
            }

            return false;
        }

        public override bool FirstName(IdentityCardPresenter proxy, ref string fn)
        {
            if(proxy.ParserType == typeof(AamvaPDF417ParserAttribute))
            {
            var s = proxy.GetAnyValue("FirstName").Trim();
                  
            var m = proxy.GetAnyValue("Name").Trim();
            
            m = IdentityCardPresenter.RemoveSuffix(m);

            if (string.IsNullOrEmpty(s))
            {
                // Consecutive separators leave empty tokens, so "JOHN  DOE" gives "JOHN", "" and
                // "DOE"; the first token is used as the first name.
                var n = m.Split(new[] { ',', '$', '@', ' ' });
                           s = n[0].Trim(IdentityCardPresenter.nameSeparators);

            }
            fn = s;
            return true;
            }
            return base.FirstName(proxy, ref fn);
        }

        public override bool LastName(IdentityCardPresenter proxy, ref string ln)
        {
            if(proxy.ParserType == typeof(AamvaPDF417ParserAttribute))
            {
            var s = proxy.GetAnyValue("LastName").Trim();
                  
            var m = proxy.GetAnyValue("Name").Trim();
            
            m = IdentityCardPresenter.RemoveSuffix(m).Trim(IdentityCardPresenter.nameSeparators);

            if (string.IsNullOrEmpty(s))
            {
                var n = m.Split(new[] { ',', '$', '@', ' ' });
                           // The last token is the last name, so "JOHN Q DOE" gives "DOE".
                           s = n[n.Length - 1].Trim(IdentityCardPresenter.nameSeparators);

            }
            ln = s;
            return true;
            }
            return base.LastName(proxy, ref ln);
        }

        public override bool MiddleName(IdentityCardPresenter proxy, ref string mn)
        {
              if(proxy.ParserType == typeof(AamvaPDF417ParserAttribute))
            {
            var s = proxy.GetAnyValue("MiddleName").Trim();
                  
            var m = proxy.GetAnyValue("Name").Trim();
            
            m = IdentityCardPresenter.RemoveSuffix(m).Trim(IdentityCardPresenter.nameSeparators);

            if (string.IsNullOrEmpty(s))
            {
                var n = m.Split(new[] { ',', '$', '@', ' ' });

                // Only three or more tokens give a middle name, taken from the second one; "JOHN
                // DOE" leaves it empty.
                if (n.Length > 2)
                {
                           s = n[1].Trim(IdentityCardPresenter.nameSeparators);
                    }
                }
                // True is returned even when every source is empty, so the base rule is never
                // consulted for AAMVA PDF417 results.
                mn = s;
                return true;
            }
            return base.MiddleName(proxy, ref mn);
        }
    }
}
