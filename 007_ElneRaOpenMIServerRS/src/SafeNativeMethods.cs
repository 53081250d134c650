using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace ElneRa.OpenMI.ServerRS
{
    /// <summary>
    /// Skips the unmanaged-code permission check on each call, which cuts per-call cost for every
    /// step.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    static class SafeNativeMethods
    {
        /// <summary>
        /// Every import uses Cdecl. This must match how the native exports are declared, or the
        /// stack is left unbalanced.
        /// </summary>
        [DllImport(ExternalDll_C.NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "OPENWEB_PING")]
        internal static extern int OPENWEB_PING();

        /// <summary>
        /// Get further rust dll exception
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="messageLength">Max message length</param>
        /// <returns></returns>
        [DllImport(ExternalDll_C.NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "OPENWEB_EXCEPTION")]
        internal static extern int OPENWEB_EXCEPTION([MarshalAs(UnmanagedType.LPStr)] StringBuilder message,
            int messageLength);

        /// <summary>
        /// This function allows the engine to prepare for simulation.
        /// </summary>
        /// <param name="configFilePath">Path to zip archive containing at least 1 configuration file at zip root.</param>
        /// <param name="inputCount">Size of <paramref name="nextInputTimes"/> data array</param>
        /// <param name="nextInputTimes">Output array of next input times for each engine input</param>
        /// <param name="outputSize">Size of <paramref name="output"/> data array</param>
        /// <param name="output">Array for output data to output adapter</param>
        /// <param name="configFilePathLength">Length of <paramref name="configFilePath"/> in bytes</param>
        /// <returns>The next simulation time the engine will use</returns>
        [DllImport(ExternalDll_C.NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "OPENWEB_INITIALISE")]
        internal static extern double OPENWEB_INITIALISE(
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder configFilePath,
            ref int inputCount,
            double[] nextInputTimes,
            ref int outputSize,
            double[] output,
            int configFilePathLength);

        /// <summary>
        /// This function carries out iteration of the computation and
        /// outputs new values at the simulation time corresponding to the next state of the model.
        /// </summary>
        /// <param name="timeIn">The simulation time at which the model engine uses the time - disregarded</param>
        /// <param name="inputSize">Size of <paramref name="input"/> data array</param>
        /// <param name="input">Input data for the given time</param>
        /// <param name="inputCount">Size of <paramref name="nextInputTimes"/> data array</param>
        /// <param name="nextInputTimes">Output array of next input times for each engine input</param>
        /// <param name="outputSize">Size of <paramref name="output"/> data array</param>
        /// <param name="output">Array for output data to output adapter</param>
        /// <returns>The time span before next call</returns>
        [DllImport(ExternalDll_C.NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "OPENWEB_DOTIMESTEP")]
        internal static extern double OPENWEB_DOTIMESTEP(
            ref double timeIn,
            ref int inputSize,
            double[] input,
            ref int inputCount,
            double[] nextInputTimes,
            ref int outputSize,
            double[] output);

        /// <summary>
        /// This function carries out final actions of the computation once processing has completed successfully
        /// </summary>
        /// <returns>0 on success</returns>
        [DllImport(ExternalDll_C.NAME, CallingConvention = CallingConvention.Cdecl, EntryPoint = "OPENWEB_FINISH")]
        internal static extern int OPENWEB_FINISH();
    }
}
