using System;
using OpenWeb.Sdk;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Defines a wrapper interface for Engines
    /// </summary>
    /// <remarks>
    /// Specific Engines will predominantly implement IEngine3 or IEngine4 as these express the complete OpenMI interface.
    /// Other Engines (esp. documenting engines) will implement this IEngine5 interface or others as they see fit.
    /// </remarks>
    public interface IEngine5 : IDisposable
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
        /// The array lengths are given up front, and there is no per-item time array, so input
        /// timing is not negotiated.
        /// </summary>
        double Initialise(string configFilePath,
                          int arrayLengthIn,
                          int arrayLengthOut,
                          ref double[] dataOut,
                          bool assert);

        /// <summary>
        /// The step only exchanges data; it does not report the next needed times.
        /// </summary>
        double DoTimeStep(double timeIn,
                          ref double[] dataIn,
                          ref double[] dataOut);

        /// <summary>
        /// Returns a status code.
        /// </summary>
        int Finish();
    }
}
