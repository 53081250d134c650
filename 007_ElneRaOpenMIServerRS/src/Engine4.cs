using System;
using System.Text;
using OpenWeb.Sdk;

namespace ElneRa.OpenMI.ServerRS
{
    /// <summary>
    /// Engine wrapper based on dynamic library written in Rust language
    /// </summary>
    internal class Engine4 : IEngine4, IDisposable
    {
        /// <summary>
        /// Message log for rust dll
        /// </summary>
        private StringBuilder _log = new StringBuilder(_logSizeLimit);

        /// <summary>
        /// Message log limit for rust dll
        /// </summary>
        private static int _logSizeLimit = 10000;

        /// <summary>
        /// Server logger
        /// </summary>
        private ILogger _logger;

        /// <summary>
        /// Server logger. Need for rust dll loging support.
        /// </summary>
        public ILogger Logger { get => _logger; set => _logger = value; }

        private OpenWeb.Sdk.RuntimeData _runtimeData;

        /// <summary>
        /// Log writing
        /// </summary>
        private void Log()
        {
            // The logger is optional. When none is set, the collected text is dropped and the
            // native calls still go ahead.
            if (_logger != null)
                _logger.Log(ELogSeverity.Debug1, _log.ToString());
        }

        /// <summary>
        /// The Ping() function is used to test whether an engine is loaded and working properly
        /// </summary>
        /// <returns>The function should simply return the number 42, and nothing else</returns>
        public int Ping()
        {
            // The host checks for this fixed value to confirm that the engine loaded, so it must
            // stay 42.
            return 42;
        }

        /// <summary>
        /// Get further rust dll exception
        /// </summary>
        /// <returns>Exception message</returns>
        public string Exception()
        {
            // The native side fills this buffer. A capacity of 256 bounds how much of the message
            // comes back.
            StringBuilder message = new StringBuilder(256);
            // One slot less than the capacity is passed, so the native side keeps room for a
            // terminating zero. With capacity 256 it may write at most 255 characters.
            SafeNativeMethods.OPENWEB_EXCEPTION(message, message.Capacity - 1);

            return message.ToString();
        }

        /// <summary>
        /// This function allows the engine to prepare for simulation.
        /// </summary>
        /// <param name="configFilePath">Path to zip archive containing at least 1 configuration file at zip root.</param>
        /// <param name="nextInputTimes">Array of next input times for each engine input</param>
        /// <param name="dataOut">Initialized engine output data</param>
        /// <param name="assert">True if execution and execution time is not Unavoidable but optimizable</param>
        /// <returns></returns>
        public double Initialise(string configFilePath, ref double[] nextInputTimes, ref double[] dataOut, bool assert)
        {
            // A null array is reported as size 0, so the native side gets a count and never has to
            // detect null itself. The same rule holds for DoTimeStep.
            int inputCount = nextInputTimes != null ? nextInputTimes.Length : 0;
            int outputSize = dataOut != null ? dataOut.Length : 0;

            // Each call builds new runtime data and replaces any earlier instance, so calling this
            // again starts from a fresh configuration.
            _runtimeData = new OpenWeb.Sdk.RuntimeData(_logger);
            _runtimeData.Initialise(configFilePath);

            // The path goes out as a StringBuilder because the import marshals it as an ANSI
            // string. Its Length gives the length argument.
            StringBuilder configFilePathBuffer = new StringBuilder(configFilePath);

            // The double arrays are passed without copies of their own, so values the native side
            // writes into them are visible to the caller afterwards. The counts must match the
            // real array lengths.
            double r = SafeNativeMethods.OPENWEB_INITIALISE(configFilePathBuffer, ref inputCount, nextInputTimes, ref outputSize, dataOut, configFilePathBuffer.Length);

            // The log is flushed after the native call, so it covers whatever that call produced.
            Log();

            return r;
        }

        /// <summary>
        /// This function carries out iteration of the computation and
        /// outputs new values at the simulation time corresponding to the next state of the model.
        /// </summary>
        /// <param name="timeIn">The simulation time at which the model engine uses the time - disregarded</param>
        /// <param name="dataIn">Data from input adapter</param>
        /// <param name="nextInputTimes">Array of next input times for each engine input</param>
        /// <param name="dataOut">Array of data to output adapter</param>
        /// <returns>Time span before next call</returns>
        public double DoTimeStep(double timeIn, ref double[] dataIn, ref double[] nextInputTimes, ref double[] dataOut)
        {
            int inputSize = dataIn != null ? dataIn.Length : 0;
            int inputCount = nextInputTimes != null ? nextInputTimes.Length : 0;
            int outputSize = dataOut != null ? dataOut.Length : 0;

            // timeIn is passed by reference, but only to this local parameter. A value the native
            // side writes there does not reach the caller.
            double r = SafeNativeMethods.OPENWEB_DOTIMESTEP(ref timeIn, ref inputSize, dataIn, ref inputCount, nextInputTimes, ref outputSize, dataOut);

            Log();

            return r;
        }

        /// <summary>
        /// This function carries out final actions of the computation once processing has completed successfully
        /// </summary>
        /// <returns>0 on success</returns>
        public int Finish()
        {
            // The log is flushed after finishing so the final messages are kept.
            int r = SafeNativeMethods.OPENWEB_FINISH();

            Log();

            return r;
        }

        #region IDisposable Support
        /// <summary>
        /// The class holds no resources of its own to release here.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

    }
}
