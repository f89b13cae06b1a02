/*
 * Reports the library's identity: the assembly version of the assembly containing CommonParser,
 * and a fixed name string.
 */
using System;
using SELVARIA.MagneticStripe;

namespace SELVARIA
{
    public static class ParserDescriptor
    {
        public static Version GetVersion()
        {
            return typeof(CommonParser).Assembly.GetName().Version;
        }

        public static string GetName()
        {
            return "idparser-full-cf";
        }
    }
}
