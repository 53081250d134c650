/*
 * Wraps a native engine library: Initialise first builds runtime data from the config file, then
 * passes the config path and the caller's arrays to the library, while DoTimeStep and Finish
 * forward straight to it. Each of these three calls then hands the log buffer to the logger. Array
 * lengths are taken from the arrays themselves, so callers must size them before calling.
 */
using System;
using OpenWeb.Sdk;
using System.Text;

namespace ElneRa.OpenMI.ServerCS
{
    class Engine4 : IEngine4 
    {
        static int _logSizeLimit = 10000;
        StringBuilder _log = new StringBuilder(_logSizeLimit);

        ILogger _logger;
		public ILogger Logger
		{
			get { return _logger; }
			set { _logger = value; }
		}

		void Log()
		{
			// With no logger set, the buffer is simply not reported.
			if (_logger != null) 
			{
				_logger.Log(ELogSeverity.Debug1, _log.ToString());
			}
		}


		public int Ping()
		{
			return 42;
		}

		public string Exception()
		{
			StringBuilder message = new StringBuilder(256);
			// The library is told capacity minus one, 255 here, which leaves room for the
			// terminating null character.
			SafeNativeMethods.OPENWEB_EXCEPTION(message,
				message.Capacity - 1);
			return message.ToString();
		}

        RuntimeData _runtimeData;
        public double Initialise(string configFilePath,
			ref double[] nextInputTimes,
			ref double[] dataOut,
			bool assert)
		{
            _runtimeData = new RuntimeData(_logger);
            _runtimeData.Initialise(configFilePath);

            // A null array counts as zero length, so the library is told there is nothing to read
            // or fill.
            int inputCount = nextInputTimes != null ? nextInputTimes.Length : 0;
			int outputSize = dataOut != null ? dataOut.Length : 0;
			StringBuilder configFilePathBuffer = new StringBuilder(configFilePath);
			
			// Counts go by reference, so the library can write values back into them.
			double returnValue =
				SafeNativeMethods.OPENWEB_INITIALISE(
					configFilePathBuffer,
					ref inputCount,
					nextInputTimes,
					ref outputSize,
					dataOut,
					configFilePathBuffer.Length
			);
			Log();
			return returnValue;
		}

		public double DoTimeStep(double timeIn,
            ref double[] dataIn,
			ref double[] nextInputTimes,
			ref double[] dataOut)
		{
            int inputCount = nextInputTimes != null ? nextInputTimes.Length : 0;
            int inputSize = dataIn != null ? dataIn.Length : 0;
            int outputCount = dataOut != null ? dataOut.Length : 0;
			double returnValue =
			SafeNativeMethods.OPENWEB_DOTIMESTEP(
				ref timeIn,
                ref inputSize, dataIn,
                ref inputCount, nextInputTimes,
                ref outputCount, dataOut);
			Log();
			return returnValue;
		}

		public int Finish()
		{
            int ret = SafeNativeMethods.OPENWEB_FINISH();
            Log();
            return ret;
		}



		public void Dispose()
        {
        }
    }

    internal class Server : ServerBase4
    {
		static void Main(string[] args)
		{
			// Passes the engine type and the command-line arguments to the server base.
			MakeAndRunLocalIEngine(typeof(Engine4), args);
		}
    }

    internal class ExternalDll_C
    {
        public const string NAME = "openmi_cs_engine.dll";
    }
}
