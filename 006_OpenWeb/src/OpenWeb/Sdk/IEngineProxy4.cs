/*
 * Like IEngineProxy3, but the time and data arrays pass by ref, so the caller supplies arrays the
 * proxy may fill or replace; the log string stays an out parameter.
 */
using System;

namespace OpenWeb.Sdk
{
    public interface IEngineProxy4 : IEngineProxyBase, IDisposable
    {
        int Ping();

        double Initialise(string configFileContents,
                          ref double[] dataInNextNeededTimes,
                          ref double[] dataOut,
                          out string log);

        double DoTimeStep(double timeIn,
                          ref double[] dataIn,
                          ref double[] dataInNextNeededTimes,
                          ref double[] dataOut,
                          out string log);

        int Finish(out string log);

        string Exception();
    }
}
