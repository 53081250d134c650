/*
 * Declares a disposable engine proxy whose Ping, Initialise, PerformTimeStep and Finish each
 * return a log string as an out parameter; Initialise takes config file contents, and exceptions
 * come back as an XML string.
 */
using System;

namespace OpenWeb.Sdk
{
    public interface IEngineProxy : IEngineProxyBase, IDisposable
    {
        void Ping(out string log);

        double Initialise(string configFileContents,
                          out double[] dataInNextNeededTimes,
                          out string log);

        double PerformTimeStep(double timeIn,
                               double[] dataIn,
                               out double[] dataInNextNeededTimes,
                               out double[] dataOut,
                               out string log);

        void Finish(out string log);

        void GetXMLSerialisedException(out string exception);
    }
}
