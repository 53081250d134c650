using System;
using OpenWeb.Sdk;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Defines a wrapper interface for Engines
    /// </summary>
    public interface IEngine4 : IDisposable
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
        /// The arrays are passed by ref, so the caller may supply buffers and the engine may fill
        /// them or replace them.
        /// </summary>
        double Initialise(string configFilePath,
                          ref double[] timesForInputExchangeItems,
                          ref double[] dataOut,
                          bool assert);

        /// <summary>
        /// This is the by-ref form of IEngine3.DoTimeStep.
        /// </summary>
        double DoTimeStep(double timeIn,
                          ref double[] dataIn,
                          ref double[] timesForInputExchangeItems,
                          ref double[] dataOut);

        /// <summary>
        /// Returns a status code.
        /// </summary>
        int Finish();
    }
}
