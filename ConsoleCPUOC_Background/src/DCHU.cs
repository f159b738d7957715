/*
 * Declares the native entry points that read and write app settings by page, index and length. It
 * wraps the WMI package read so each caller gets its own freshly filled 256-byte buffer.
 */
using System.Runtime.InteropServices;

namespace CPUOC_Background
{
    // The BIOS interface library: the app settings (page, index) and the WMI packages.
    public static class DCHU
    {
        [DllImport("DCHU.dll")]
        public static extern void ReadAppSettings(int page, int index, int length, ref byte data);

        [DllImport("DCHU.dll")]
        public static extern void WriteAppSettings(int page, int index, int length, ref byte data);

        [DllImport("DCHU.dll")]
        public static extern void WriteAppSettings(int page, int index, int length, byte[] data);

        [DllImport("DCHU.dll")]
        static extern void GetWMIPackage(int package, [Out] byte[] data);

        public static byte[] GetWMIPackage(int package)
        {
            // The native call fills the caller's array, so a new 256-byte buffer is allocated on
            // every call and callers index into it directly.
            byte[] data = new byte[256];
            GetWMIPackage(package, data);
            return data;
        }
    }
}
