// Stands in for the framework's log: lines appended to <program>.log in the program's folder.
using System;
using System.IO;

namespace IDScan.CE
{
    public static class Log
    {
        private static readonly object _lock = new object();

        public static string FileName
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ProductInfo.ProductName + ".log"); }
        }

        public static void Info(string text)
        {
            Write("INFO", text, null);
        }

        public static void Error(string text)
        {
            Write("ERROR", text, null);
        }

        public static void Error(string text, Exception exception)
        {
            Write("ERROR", text, exception);
        }

        public static void Fatal(string text)
        {
            Write("FATAL", text, null);
        }

        public static void Fatal(string text, Exception exception)
        {
            Write("FATAL", text, exception);
        }

        /// <summary>
        /// Ends the log of this run.
        /// </summary>
        public static void Terminate()
        {
            Write("INFO", "Log terminated.", null);
        }

        private static void Write(string level, string text, Exception exception)
        {
            lock (_lock)
            {
                try
                {
                    File.AppendAllText(FileName, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}{3}{4}", DateTime.Now, level, text,
                        exception == null ? string.Empty : Environment.NewLine + exception, Environment.NewLine));
                }
                catch (IOException)
                {
                }
            }
        }
    }

    /// <summary>
    /// The running program's names, from its entry assembly.
    /// </summary>
    public static class ProductInfo
    {
        public static string ProductName
        {
            get
            {
                System.Reflection.Assembly entry = Reflection.Assembly.GetEntryAssembly();
                return entry != null ? entry.GetName().Name : AppDomain.CurrentDomain.FriendlyName;
            }
        }

        public static string ProductFamily
        {
            get { return ProductName; }
        }
    }
}

namespace IDScan.CE.Reflection
{
    /// <summary>
    /// The Compact Framework has no Assembly.GetEntryAssembly; the framework gives it.
    /// </summary>
    public static class Assembly
    {
        /// <summary>
        /// The assembly of the running Application&lt;T&gt;'s windows, set when it starts.
        /// </summary>
        internal static System.Reflection.Assembly Program;

        /// <summary>
        /// The program's assembly: the one whose application is running, else the process's.
        /// </summary>
        public static System.Reflection.Assembly GetEntryAssembly()
        {
            return Program ?? System.Reflection.Assembly.GetEntryAssembly();
        }
    }
}
