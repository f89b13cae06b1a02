// Where the program lives: its folder, its files and its registry keys.
using System.IO;
using System.Reflection;

namespace VSOnlineCE.Data
{
    /// <summary>
    /// Paths are built from the program's own assembly location and two fixed names; no method here
    /// touches the disk or the registry.
    /// </summary>
    public static class Application
    {
        private const string CompanyName = "VSOnline";
        private const string ProductName = "VSOnlineCE";

        /// <summary>
        /// The folder of the program's files.
        /// </summary>
        public static string GetStartupPath()
        {
            // Uses the folder of this assembly, not that of the entry assembly.
            return Path.GetDirectoryName(typeof(Application).Assembly.Location);
        }

        public static string GetExePath()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            // GetEntryAssembly may return null, and this assembly's location is used then.
            return entry != null ? entry.Location : typeof(Application).Assembly.Location;
        }

        public static string GetRegistryCompanyPath()
        {
            return "Software\\" + CompanyName;
        }

        public static string GetRegistryProductPath()
        {
            // Gives Software\VSOnline\VSOnlineCE, a path under whichever root key the caller
            // opens.
            return GetRegistryCompanyPath() + "\\" + ProductName;
        }

        public static string GetPicturesPath()
        {
            // The Pictures folder is only named here; it is not created.
            return GetStartupPath() + "\\Pictures";
        }
    }
}
