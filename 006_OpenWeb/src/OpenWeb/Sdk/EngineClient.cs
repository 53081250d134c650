using System;
using System.Collections.Generic;
using OpenMI.Standard;
using OpenWeb.Sdk.DataOperations;
using TimeStamp = Fenbeno.OpenMI.Sdk.Backbone.TimeStamp;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Runs the engine of one component through an EngineProxy over an IPC connection to the
    /// server program, keeping the engine's time.
    /// </summary>
    public class EngineClient : IEngineClient
    {
        public const string ArgKeyServer = "OpenWEB_SDK.ArgFile.Server";
        public const string ArgKeyEngineInterface = "OpenWEB_SDK.Arg.EngineInterface";
        public const string ArgKeyLoggerFile = "OpenWEB_SDK.ArgFile.LoggerFile";
        public const string ArgKeyLoggerSeverity = "OpenWEB_SDK.ArgEnum.LoggerSeverity";
        public const string ArgKeyInvalidDataValue = "OpenWEB_SDK.ArgDouble.InvalidDataValue";

        /// <summary>
        /// About 0.1 s, as the servers use.
        /// </summary>
        private const double _timeEpsilon = 1.157e-6;

        private ILinkage _linkage;
        private ILogger _logger;
        private ConnectionIpc _connection;
        private EngineProxy _engineProxy;
        private double _currentTime;
        private double _missingValueDefinition = -999;
        private bool _inGetValues;

        public ILogger Logger { get { return _logger; } }

        public double MissingValueDefinition { get { return _missingValueDefinition; } }

        /// <summary>
        /// Starts the server named by OpenWEB_SDK.ArgFile.Server, connects with the interface
        /// named by OpenWEB_SDK.Arg.EngineInterface and initialises the engine with the links.
        /// </summary>
        public void Initialize(Dictionary<string, string> properties, ILinkableComponent linkableComponent, ILinkage linkage,
                               List<IDataOperationRuntimeFactory> dataOperationFactories, ILogger logger)
        {
            _linkage = linkage;
            _logger = logger;
            if (properties.ContainsKey(ArgKeyInvalidDataValue))
                _missingValueDefinition = double.Parse(properties[ArgKeyInvalidDataValue]);
            if (!properties.ContainsKey(ArgKeyServer))
                throw new ExceptionSdk("Missing argument " + ArgKeyServer);

            string interfaceName;
            properties.TryGetValue(ArgKeyEngineInterface, out interfaceName);
            Type typeEngineInterface = EngineProxy.EngineInterface(interfaceName);
            string loggerFile, loggerSeverity;
            properties.TryGetValue(ArgKeyLoggerFile, out loggerFile);
            properties.TryGetValue(ArgKeyLoggerSeverity, out loggerSeverity);

            _connection = new ConnectionIpc(properties[ArgKeyServer], loggerFile, loggerSeverity ?? "Status");
            _connection.Initialise(logger);
            _connection.Start(typeEngineInterface, ConnectionIpc.NewUrl(), false);
            _engineProxy = new EngineProxy(typeEngineInterface, _connection, logger);
            int ping = _engineProxy.Ping();
            if (ping != 42)
                throw new ExceptionSdk(string.Format("Engine of {0} answered Ping with {1}, not 42", properties[ArgKeyServer], ping));
            _currentTime = _engineProxy.Initialise(properties, linkage, dataOperationFactories);
        }

        public ITimeStamp GetCurrentTime()
        {
            return new TimeStamp(_currentTime);
        }

        /// <summary>
        /// The earliest time at which an input is next needed, or the current time without inputs.
        /// </summary>
        public ITimeStamp GetEarliestNeededTime()
        {
            double earliest = double.MaxValue;
            foreach (IOpenWebLink link in _linkage.LinksIn.Values)
                earliest = Math.Min(earliest, GetInputTime(link.ID, link.TargetQuantity.ID, link.TargetElementSet.ID).ModifiedJulianDay);
            return new TimeStamp(earliest == double.MaxValue ? _currentTime : earliest);
        }

        public void DoTimeStep()
        {
            _currentTime = _engineProxy.DoTimeStep();
        }

        public ITimeStamp GetInputTime(string linkID, string QuantityID, string ElementSetID)
        {
            return _engineProxy.GetDataInNextUpdateTime(Utilities.MakeUniqueId(linkID, QuantityID, ElementSetID), linkID, QuantityID, ElementSetID);
        }

        public void SetValues(string linkID, string QuantityID, string ElementSetID, IValueSet values)
        {
            _engineProxy.SetValues(linkID, QuantityID, ElementSetID, values);
        }

        public IValueSet GetValues(string linkID, string QuantityID, string ElementSetID)
        {
            return _engineProxy.GetValues(linkID, QuantityID, ElementSetID, _currentTime);
        }

        /// <summary>
        /// Steps the engine until its time reaches the time asked for, each step after pulling every
        /// input from its source at the time the engine needs it; returns the output of the link
        /// with its data operations applied. A call back into this one while it steps, through
        /// links both ways, gets the current output without stepping.
        /// </summary>
        public IValueSet GetValues(ITimeStamp time, string linkID)
        {
            IOpenWebLink linkOut;
            if (!_linkage.LinksOut.TryGetValue(linkID, out linkOut))
                throw new ExceptionSdk("Not an output link of this component: " + linkID);
            if (!_inGetValues)
            {
                _inGetValues = true;
                try
                {
                    while (_currentTime < time.ModifiedJulianDay - _timeEpsilon)
                    {
                        foreach (IOpenWebLink link in _linkage.LinksIn.Values)
                        {
                            ITimeStamp needed = GetInputTime(link.ID, link.TargetQuantity.ID, link.TargetElementSet.ID);
                            SetValues(link.ID, link.TargetQuantity.ID, link.TargetElementSet.ID, link.SourceComponent.GetValues(needed, link.ID));
                        }
                        DoTimeStep();
                    }
                }
                finally
                {
                    _inGetValues = false;
                }
            }
            return GetValues(linkID, linkOut.SourceQuantity.ID, linkOut.SourceElementSet.ID);
        }

        public void Finish()
        {
            _engineProxy.Finish();
        }

        public void Dispose()
        {
            if (_connection != null)
                _connection.Dispose();
            _connection = null;
        }
    }
}
