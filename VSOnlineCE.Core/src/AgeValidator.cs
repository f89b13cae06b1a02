/*
 * Checks a whole-year age against Settings.Instance.ValidAge; an age equal to it passes.
 */
using VSOnlineCE.Data;

namespace VSOnlineCE.Core
{
    public static class AgeValidator
    {
        public const int AdultAge = 21;

        public static bool IsAgeOK(int age)
        {
            return age >= Settings.Instance.ValidAge;
        }
    }
}
