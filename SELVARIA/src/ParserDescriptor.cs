using System;
using SELVARIA.MagneticStripe;

namespace SELVARIA
{
    public static class ParserDescriptor
    {
        /// <summary>
        /// Reports the version of the assembly that contains CommonParser, which is this library.
        /// </summary>
        public static Version GetVersion()
        {
            Type t = typeof(CommonParser);
            Version v = t.Assembly.GetName().Version;
            return v;
        }

        public static string GetName()
        {
            return "idparser-full-cf";
        }
    }
}
