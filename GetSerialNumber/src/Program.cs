/*
 * Reads the device serial number through a native library call and either prints it or the error
 * code. With "-s" as the first argument it hides the window titled "Console", prints nothing and
 * exits without waiting.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GetSerialNumber
{
    class Program
    {
        private const string DllName = @"esmdssh.dll";

        /// <summary>
        /// EntryPoint binds this managed name to the library's exported function; the native side
        /// writes the serial into the passed buffer.
        /// </summary>
        [DllImport(DllName, EntryPoint = "ReadESMdsshNo", SetLastError = true)]
        private static extern Int32 NativeReadESMdsshNo(StringBuilder pszEsm);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool ShowWindow(IntPtr hwnd, int state);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(IntPtr lpClassName, string lpWindowName);

        static int Main(string[] args)
        {
            // Only the first argument is checked, case-insensitively, so "-S" also works and any
            // further arguments are ignored.
            bool silent = args.Length > 0 && args[0].Equals("-s", StringComparison.InvariantCultureIgnoreCase);

            if (silent)
            {
                // A null class name lets FindWindow match any window with that title; ShowWindow
                // state 0 hides it.
                var hwnd = FindWindow(IntPtr.Zero, "Console");
                ShowWindow(hwnd, 0);
            }

            // Capacity 8 sets the buffer size handed to the native read.
            var esmStr = new StringBuilder(8);
            int res = NativeReadESMdsshNo(esmStr);

            if (silent == false)
            {
                if (res == 0)
                {
                    Console.WriteLine("Device serial number is: " + esmStr);
                }
                else
                {
                    Console.WriteLine("Operation failed. Error: " + res);
                }

                // The pause keeps the result readable before the window closes.
                Console.WriteLine("Please, press enter key to exit...");
                Console.ReadLine();
            }

            // The exit code is the device's answer: 0, or the error code when the read fails, so
            // a caller of the silent mode can tell.
            return res;
        }
    }
}
