/*
 * Declares a proxy variant where Ping and Finish return ints, Initialise also returns initial
 * output data, Initialise, DoTimeStep and Finish give a log string, and Exception returns a
 * message.
 */
using System;

namespace OpenWeb.Sdk
{
    public interface IEngineProxy3 : IEngineProxyBase, IDisposable
    {
        int Ping();

        double Initialise(string configFileContents,
                          out double[] dataInNextNeededTimes,
                          out double[] dataOut,
                          out string log);

        double DoTimeStep(double timeIn,
                          double[] dataIn,
                          out double[] dataInNextNeededTimes,
                          out double[] dataOut,
                          out string log);

        int Finish(out string log);

        string Exception();
    }
}
