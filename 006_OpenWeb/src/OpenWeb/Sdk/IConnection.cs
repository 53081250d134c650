/*
 * Declares a disposable connection with members to take a logger, to start with an engine
 * interface type, a client URL and a security flag, and to expose an engine proxy.
 */
using System;
using Fenbeno.OpenMI.Sdk.Backbone;
using Fenbeno.OpenMI.Sdk.Wrapper;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using OpenWeb.Sdk;

namespace OpenWeb.Sdk
{
    public interface IConnection : IDisposable
    {
        void Initialise(ILogger logger);

        void Start(Type typeEngineInterface,
                   string urlClient,
                   bool ensureSecurity);

        IEngineProxyBase IEngineProxyBase
        {
            get;
        }
    }
}
