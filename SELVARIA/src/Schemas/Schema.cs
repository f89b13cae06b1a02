/*
 * Base for per-jurisdiction rules that fix fields of an IdentityCardPresenter. Each override
 * returns true when it set the ref result; these defaults return false and leave the result
 * unchanged. Convert and Trim are helpers for licence numbers.
 */
using System;
using System.Text.RegularExpressions;

namespace SELVARIA.Schemas
{
    /// <summary>
    /// 	State specific quirks will derive from this interface. 
    /// </summary>
    internal abstract class Schema
    {
        public virtual bool LicenseNumber(IdentityCardPresenter proxy, ref string result)
        {
            return false;
        }

        public virtual bool FullName(IdentityCardPresenter proxy, ref string result)
        {
            return false;
        }

        public virtual bool FirstName(IdentityCardPresenter proxy, ref string fn)
        {
            return false;
        }
        public virtual bool LastName(IdentityCardPresenter proxy, ref string result)
        {
            return false;
        }

        public virtual bool MiddleName(IdentityCardPresenter proxy, ref string result)
        {
            return false;
        }
        public virtual bool NameSuffix(IdentityCardPresenter proxy, ref string result)
        {
            return false;
        }
        public virtual bool NamePrefix(IdentityCardPresenter proxy, ref string result)
        {
            return false;
        }
        protected string Convert(string text)
        {
            // A two digit number from 1 to 26 stands for a letter: adding 64
            // gives back the original ASCII character.

            if (text.Length < 2)
            {
                return text;
            }
            int val;

            try
            {
                // Non-numeric text such as "A1" makes int.Parse throw and comes back unchanged.
                val = int.Parse(text);
            }
            catch (Exception)
            {
                return text;
            }

            // Only 1 to 26 map to letters: "03" gives 67, which is 'C', while "00" or "27" stay as
            // they are.
            if (val < 1 || val > 26)
            {
                return text;
            }

            return System.Convert.ToChar(val + 64).ToString();

        }

        protected string Trim(string number)
        {
            // Removes every whitespace character, inner ones too: "A12 345" gives "A12345".
            return Regex.Replace(number, "\\s", "");
        }

        public virtual bool Address1(IdentityCardPresenter proxy, ref string result)
        {
                return false;
        }
    }
}
