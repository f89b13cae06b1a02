// The device's hardware id: its serial number, read from the device library.
using System.Runtime.InteropServices;
using System.Text;

namespace VSOnlineCE.Data
{
    public static class Device
    {
        [DllImport("esmdssh.dll", EntryPoint = "ReadESMdsshNo", SetLastError = true)]
        private static extern int ReadESMdsshNo(StringBuilder pszEsm);

        /// <summary>
        /// The serial number, or empty when the device does not give one.
        /// </summary>
        public static string ID
        {
            get
            {
                var serial = new StringBuilder(8);
                return ReadESMdsshNo(serial) == 0 ? serial.ToString() : string.Empty;
            }
        }
    }
}
