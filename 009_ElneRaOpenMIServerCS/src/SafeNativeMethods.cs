/*
 * Declares the entry points of the native engine library, all with the C calling convention.
 * Strings go as ANSI character buffers, counts and the time go by reference so the library can
 * write to them, and double arrays go as pointers to their elements.
 */
using System.Text;
using System.Runtime.InteropServices;
using System.Security;

namespace ElneRa.OpenMI.ServerCS
{
	/// <summary>
	/// Skips the runtime's security stack walk on each call into unmanaged code.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static class SafeNativeMethods
	{
		[DllImport(ExternalDll_C.NAME, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int OPENWEB_PING();

		[DllImport(ExternalDll_C.NAME, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int OPENWEB_EXCEPTION(
			[MarshalAs(UnmanagedType.LPStr)] 
			StringBuilder message, int messageLength);

		[DllImport(ExternalDll_C.NAME, CallingConvention = CallingConvention.Cdecl)]
		internal static extern double OPENWEB_INITIALISE(
			[MarshalAs(UnmanagedType.LPStr)] 
			StringBuilder configFilePath,
			ref int inputCount, double[] nextInputTimes,
			ref int outputSize, double[] output,
			int configFilePathLength);

		[DllImport(ExternalDll_C.NAME, CallingConvention = CallingConvention.Cdecl)]
		internal static extern double OPENWEB_DOTIMESTEP(
			ref double timeIn,
            ref int inputSize, double[] input,
			ref int inputCount, double[] nextInputTimes,
			ref int outputSize, double[] output);

		[DllImport(ExternalDll_C.NAME, CallingConvention = CallingConvention.Cdecl)]
		internal static extern int OPENWEB_FINISH();
	}
}
