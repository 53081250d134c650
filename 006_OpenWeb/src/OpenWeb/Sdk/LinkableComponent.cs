/*
 * Wraps a model file and a server-run engine as an OpenMI component. Initialize gathers the
 * arguments and builds the model and the linkage, and AddLink and RemoveLink go to the linkage.
 * Prepare starts the EngineClient, after which GetValues runs the engine through it and sends an
 * event before and after. Finish and Dispose then end it. Ids, exchange items and the time horizon
 * all come from the model, so they need Initialize first, and values need Prepare.
 */
using System.Collections.Generic;
using System.IO;
using OpenMI.Standard;
using OpenWeb.Sdk.DataOperations;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// An OpenMI linkable component whose exchange items come from its model file and whose
    /// engine runs in a server program (the .omi arguments OpenWEB_SDK.ArgFile.Model,
    /// OpenWEB_SDK.ArgFile.Server and OpenWEB_SDK.Arg.EngineInterface).
    /// </summary>
    public class LinkableComponent : ILinkableComponent
    {
        public const string ArgKeyPath = "OpenWEB_SDK.ArgPath.LinkableComponent";
        private const string _argKeyHorizonStart = "OpenWEB_SDK.ArgDouble.HorizonStartModJulian";
        private const string _argKeyHorizonEnd = "OpenWEB_SDK.ArgDouble.HorizonEndModJulian";

        private string _path;
        private Dictionary<string, string> _properties;
        private ILogger _logger;
        private List<IDataOperationRuntimeFactory> _factories;
        private ModelXML _model;
        private Linkage _linkage = new Linkage();
        private EngineClient _engineClient;
        private Events _events = new Events();

        /// <summary>
        /// Relative paths in the arguments and the model file resolve against the folder of
        /// assemblyLocation.
        /// </summary>
        public LinkableComponent(string assemblyLocation)
        {
            // GetFullPath runs first so that a relative assembly location resolves against the
            // working directory before its folder is taken.
            _path = Path.GetDirectoryName(Path.GetFullPath(assemblyLocation));
        }

        internal ModelXML Model { get { return _model; } }

        public void Initialize(IArgument[] properties)
        {
            _properties = new Dictionary<string, string>();
            foreach (IArgument argument in properties)
                _properties[argument.Key] = Utilities.ResolveArgumentValue(_path, argument.Key, argument.Value);
            // Set after the loop, so it replaces any argument given with this key.
            _properties[ArgKeyPath] = _path;

            if (_properties.ContainsKey(EngineClient.ArgKeyLoggerFile))
            {
                // Without a logger file argument, _logger stays null. That null is then what the
                // factories, model, linkage and engine client receive.
                _logger = new LoggerFile(_properties[EngineClient.ArgKeyLoggerFile]);
                if (_properties.ContainsKey(EngineClient.ArgKeyLoggerSeverity))
                    _logger.Severity = _properties[EngineClient.ArgKeyLoggerSeverity];
            }
            _factories = new List<IDataOperationRuntimeFactory>();
            // Both factories get the same logger. The model is built after them because it takes
            // the list.
            _factories.Add(new DataOperations.Dalrinex.Factory(_logger));
            _factories.Add(new DataOperations.Fenbeno.Factory(_logger));
            _model = new ModelXML(_properties, _factories, _logger);

            // The server checks times against the horizon given in the properties.
            ITimeSpan horizon = _model.TimeHorizon;
            if (horizon != null && horizon.Start != null && !_properties.ContainsKey(_argKeyHorizonStart))
                _properties[_argKeyHorizonStart] = horizon.Start.ModifiedJulianDay.ToString("R");
            if (horizon != null && horizon.End != null && !_properties.ContainsKey(_argKeyHorizonEnd))
                _properties[_argKeyHorizonEnd] = horizon.End.ModifiedJulianDay.ToString("R");

            // The linkage receives the dictionary with the horizon entries added.
            _linkage.Initialize(_properties, this, _logger);
        }

        public string ComponentID { get { return _model.ComponentId; } }

        public string ComponentDescription { get { return _model.ComponentDescription; } }

        public string ModelID { get { return _model.ModelId; } }

        public string ModelDescription { get { return _model.ModelDescription; } }

        public int InputExchangeItemCount { get { return _model.GetInputExchangeItemCount(); } }

        public int OutputExchangeItemCount { get { return _model.GetOutputExchangeItemCount(); } }

        public IInputExchangeItem GetInputExchangeItem(int inputExchangeItemIndex)
        {
            return _model.GetInputExchangeItem(inputExchangeItemIndex);
        }

        public IOutputExchangeItem GetOutputExchangeItem(int outputExchangeItemIndex)
        {
            return _model.GetOutputExchangeItem(outputExchangeItemIndex);
        }

        public ITimeSpan TimeHorizon { get { return _model.TimeHorizon; } }

        public void AddLink(ILink link)
        {
            _linkage.AddLink(link, this);
        }

        public void RemoveLink(string linkID)
        {
            _linkage.RemoveLink(linkID);
        }

        public string Validate()
        {
            return "";
        }

        /// <summary>
        /// Starts the engine, now that the links are known.
        /// </summary>
        public void Prepare()
        {
            // The linkage is prepared before the client starts, because the client is handed the
            // linkage to pass to the engine at start.
            _linkage.Prepare();
            _engineClient = new EngineClient();
            _engineClient.Initialize(_properties, this, _linkage, _factories, _logger);
        }

        public IValueSet GetValues(ITime time, string linkID)
        {
            if (!_linkage.LinksOut.ContainsKey(linkID))
                throw new ExceptionSdk(string.Format("{0} has no output link {1}", ComponentID, linkID));
            // The link is checked before the time conversion and the events, so an unknown link
            // raises no event.
            ITimeStamp timeStamp = Utilities.TimeToTimeStamp(time);
            Events.Send(EventType.SourceAfterGetValuesCall, timeStamp, this, null);
            IValueSet values = _engineClient.GetValues(timeStamp, linkID);
            // Sends the engine's time after the call. This can lie past the requested time when
            // the last step goes beyond it.
            Events.Send(EventType.SourceBeforeGetValuesReturn, _engineClient.GetCurrentTime(), this, values);
            return values;
        }

        public ITimeStamp EarliestInputTime
        {
            // Null before Prepare.
            get { return _engineClient == null ? null : _engineClient.GetEarliestNeededTime(); }
        }

        public void Finish()
        {
            // Finish leaves the client in place, so Dispose still closes its connection.
            if (_engineClient != null)
                _engineClient.Finish();
        }

        public void Dispose()
        {
            if (_engineClient != null)
                _engineClient.Dispose();
            // Dropping the client makes a later Dispose or Finish do nothing, and makes
            // EarliestInputTime return null.
            _engineClient = null;
        }

        public EventType GetPublishedEventType(int providedEventTypeIndex)
        {
            return _events.GetPublishedEventType(providedEventTypeIndex);
        }

        public int GetPublishedEventTypeCount()
        {
            return _events.GetPublishedEventTypeCount();
        }

        public void SendEvent(IEvent Event)
        {
            _events.SendEvent(Event);
        }

        public void Subscribe(IListener listener, EventType eventType)
        {
            _events.Subscribe(listener, eventType);
        }

        public void UnSubscribe(IListener listener, EventType eventType)
        {
            _events.UnSubscribe(listener, eventType);
        }
    }
}
