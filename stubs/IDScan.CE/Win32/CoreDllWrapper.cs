// Stands in for the framework's wrapper of Windows CE's coredll.dll (mapped to stubs/native).
using System;
using System.Runtime.InteropServices;

namespace IDScan.CE.Win32.Interop
{
    public static class CoreDllWrapper
    {
        [Flags]
        public enum SndFlags
        {
            SND_SYNC = 0x0000,
            SND_ASYNC = 0x0001,
            SND_NODEFAULT = 0x0002,
            SND_MEMORY = 0x0004,
            SND_LOOP = 0x0008,
            SND_NOSTOP = 0x0010,
            SND_FILENAME = 0x00020000
        }

        [DllImport("coredll.dll", EntryPoint = "PlaySound")]
        private static extern int NativePlaySound(byte[] sound, IntPtr module, int flags);

        /// <summary>
        /// Plays a sound; flags are SndFlags values.
        /// </summary>
        public static bool PlaySound(byte[] sound, IntPtr module, int flags)
        {
            return NativePlaySound(sound, module, flags) != 0;
        }
    }
}
