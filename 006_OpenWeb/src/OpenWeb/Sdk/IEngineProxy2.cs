/*
 * Extends IEngineProxy with a call returning initial output values.
 */
using System;

namespace OpenWeb.Sdk
{
    public interface IEngineProxy2 : IEngineProxy, IEngineProxyBase, IDisposable
    {
        void InitialOutValues(out double[] dataOutInitialValues);
    }
}
