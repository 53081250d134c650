/*
 * Extends ServerBase with InitialOutValues, which casts the shared engine to IEngine2; exceptions
 * there are not caught and reach the caller.
 */
using System.Runtime.Remoting;

namespace OpenWeb.Sdk
{
    public class ServerBase2 : ServerBase, IEngineProxy2
    {
        public void InitialOutValues(out double[] dataOutInitialValues)
        {
            ((IEngine2)_engine).InitialOutValues(out dataOutInitialValues);
            Log(ELogSeverity.Status, "Engine.InitialOutValues(dataOutInitialValues[]);");
        }
    }
}
