/*
 * Declares a proxy variant without needed-time arrays: Initialise takes input and output array
 * sizes and fills output data by ref, and DoTimeStep exchanges input and output arrays by ref.
 */
using System;

namespace OpenWeb.Sdk
{
    public interface IEngineProxy5 : IEngineProxyBase, IDisposable
    {
        int Ping();

        double Initialise(string configFileContents,
                          int arraySizeIn,
                          int ArraySizeOut,
                          ref double[] dataOut,
                          out string log);

        double DoTimeStep(double timeIn,
                          ref double[] dataIn,
                          ref double[] dataOut,
                          out string log);

        int Finish(out string log);

        string Exception();
    }
}
