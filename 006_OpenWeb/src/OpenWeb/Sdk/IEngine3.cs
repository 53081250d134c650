using System;
using OpenWeb.Sdk;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Defines a wrapper interface for Engines
    /// </summary>
    public interface IEngine3 : IDisposable
    {
        /// <summary>
        /// Sets the Logger instance
        /// </summary>
        ILogger Logger
        {
            // The logger can be replaced after construction.
            set;
            get;
        }

        /// <summary>
        /// Asserts that this wrapper is responding
        /// </summary>
        /// <returns></returns>
        int Ping();

        /// <summary>
        /// Returns the latest message placed on the Exception queue
        /// </summary>
        /// <returns></returns>
        string Exception();

        /// <summary>
        /// Unlike IEngine, this also returns the initial outputs from Initialise.
        /// </summary>
        double Initialise(string configFilePath,
                          out double[] timesForInputExchangeItems,
                          out double[] dataOut,
                          bool assert);

        /// <summary>
        /// Returns the time reached by the step; the out arrays are freshly created by the engine.
        /// </summary>
        double DoTimeStep(double timeIn,
                          double[] dataIn,
                          out double[] timesForInputExchangeItems,
                          out double[] dataOut);

        /// <summary>
        /// Returns a status code, unlike IEngine.Finish.
        /// </summary>
        int Finish();
    }
}
