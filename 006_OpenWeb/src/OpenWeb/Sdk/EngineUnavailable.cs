using System;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Placeholder engine installed when the real one cannot be created, so the server keeps
    /// running long enough to log why; every engine call fails.
    /// </summary>
    public class EngineUnavailable : IEngine
    {
        private ILogger _logger;

        public ILogger Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        public double Initialise(string configFilePath, out double[] timesForInputExchangeItems, bool assert)
        {
            throw new ExceptionSdk("Engine unavailable");
        }

        public double PerformTimeStep(double timeIn, double[] dataIn, out double[] timesForInputExchangeItems, out double[] dataOut)
        {
            throw new ExceptionSdk("Engine unavailable");
        }

        public void Finish()
        {
            throw new ExceptionSdk("Engine unavailable");
        }

        public void Dispose()
        {
        }
    }
}
