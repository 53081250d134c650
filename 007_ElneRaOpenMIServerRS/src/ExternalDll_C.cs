/*
 * Holds the native library file name bound by every DllImport in SafeNativeMethods.
 */
namespace ElneRa.OpenMI.ServerRS
{
    internal class ExternalDll_C
    {
        public const string NAME = "openmi_rs_engine.dll";
    }
}
