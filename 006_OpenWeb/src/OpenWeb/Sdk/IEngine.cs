/*
 * Declares a disposable engine exchanging double arrays: Initialise takes a config file path,
 * PerformTimeStep maps a time and input data to output data, and both report input exchange item
 * times.
 */
using System;
using OpenWeb.Sdk;

namespace OpenWeb.Sdk
{
    public interface IEngine : IDisposable
    {
        ILogger Logger
        {
            set;
            get;
        }

        double Initialise(string configFilePath,
                          out double[] timesForInputExchangeItems,
                          bool assert);

        double PerformTimeStep(double timeIn,
                               double[] dataIn,
                               out double[] timesForInputExchangeItems,
                               out double[] dataOut);

        void Finish();
    }
}
