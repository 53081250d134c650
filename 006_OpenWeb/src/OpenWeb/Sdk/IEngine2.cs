/*
 * Extends IEngine with a call returning initial output values.
 */
using System;
using OpenWeb.Sdk;

namespace OpenWeb.Sdk
{
    public interface IEngine2 : IEngine, IDisposable
    {
        void InitialOutValues(out double[] dataOutInitialValues);
    }
}
