using System.Collections.Generic;
using OpenMI.Standard;
using Fenbeno.OpenMI.Sdk.Backbone;
using System.IO;
using OpenWeb.Sdk.DataOperations;
using System.Reflection;
using System;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Class that contains a LinkableComponent. User does not have to extend this class! Only exception is
    /// in init to resolve dll belonging to inner LC
    /// </summary>
    public class LinkableComponentIndirect : ILinkableComponent, IPublisher
    {
        /// <summary>
        /// File path to assembly for inner LinkableComponent, use [[DIR]] to describe SIG path and [[OMIID]] to
        /// replace with the OmiId for the LC (e.g. .\[[DIR]]\[[OMIID]].dll
        /// </summary>
        public const string _argKeyAssembly = "OpenWEB.MergeElementSets.ArgFile.Assembly";
        /// <summary>
        /// Name of the type of inner LinkableComponent
        /// </summary>
        public const string _argKeyType = "OpenWEB.MergeElementSets.Arg.Type";
        public const string _argKeyLoggerFile = "OpenWEB_SDK.ArgFile.LoggerFile";// Used to define File Path to LoggerFile
        public const string _argKeyLoggerSeverity = "OpenWEB_SDK.ArgEnum.LoggerSeverity";// Used to set severity of logging in the instance of LoggerFile

        // Suffix for modelId and modelDescription of Inner LinkableComponent to create a unique Id
        protected const string _postfix = "(Inner)";

        // The actual inner LinkableComponent
        protected ILinkableComponent _iInnerLC = null;

        // Logger used by this component, may be null
        protected ILogger _logger;

        // Links from and to the outer - the world
        protected Dictionary<string, ILink> _linksExternal = new Dictionary<string, ILink>();
        // Links that are in the inner LinkableComponent. Link defined with each source or target from external Link
        protected Dictionary<string, ILink> _linksInternal = new Dictionary<string, ILink>();

        // List of arguments for the constructuon of the LinkableComponent derived from this one
        protected List<IArgument> _args = new List<IArgument>();

        // DataOperation runtimes applied to each link, in order
        private Dictionary<string, List<IDataOperationRuntime>> _runTimes = new Dictionary<string, List<IDataOperationRuntime>>();

        // Logging done via this method - by hidding it in base class we can add time stamp etc to logging
        public void Log(ELogSeverity severity, string message)
        {
            if (_logger != null)
            {
                _logger.Log(severity, message);
            }
        }

        /// <summary>
        /// Define names of inner links
        /// </summary>
        /// <param name="idExternal">Id of Link for containing (exchange item)</param>
        /// <param name="index">Variance if the Id is not uniwque with in the group of links</param>
        /// <returns></returns>
        protected string InternalLinkId(string idExternal, int index)
        {
            // Produces "<idExternal>.<index>.Internal"; e.g. link "L1" with index 2 gives
            // "L1.2.Internal". The plain wrapper always passes 0, the grouping subclass passes 1,
            // 2, … per member item.
            return string.Format("{0}.{1}.Internal", idExternal, index);
        }

        /// <summary>
        /// Translate internal Link Id to external
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected string ExternalLinkId(string id)
        {
            // Ids without the ".Internal" suffix are already external and pass through unchanged.
            if (!id.EndsWith(".Internal"))
            {
                return id;
            }
            // Strips ".Internal" and then the ".<index>" segment; e.g. "L1.2.Internal" becomes
            // "L1.2" and then "L1". An external id that itself contains dots survives because only
            // the last dot is cut.
            string tmp = id.Substring(0, id.LastIndexOf(".Internal"));
            return tmp.Substring(0, tmp.LastIndexOf("."));
        }

        //########################################################################
        // Methods invoked by parent component
        //********************AddLink*****************************
        public virtual void AddLink(ILink link)
        {
            ILink linkInternal = null;
            // An incoming link is mirrored as a link from this wrapper to the inner component on
            // the same element set and quantity, so the inner component pulls its input through
            // this wrapper's GetValues.
            if (link.TargetComponent == this)
            {
                // Add outside link to dictionary
                // Create internal link
                // Connect input (Outside) to InternalComponent.GetValues
                linkInternal = new Fenbeno.OpenMI.Sdk.Backbone.Link(
                     this
                    , link.TargetElementSet
                    , link.TargetQuantity//TargetQuantity
                    , _iInnerLC
                    , link.TargetElementSet
                    , link.TargetQuantity//TargetQuantity
                    , InternalLinkId(link.ID, 0));
            }
            else if (link.SourceComponent == this)
            {
                // Add outside link to dictionary
                // Create internal link
                // Connect output to InternalComponent.GetValues
                linkInternal = new Fenbeno.OpenMI.Sdk.Backbone.Link(
                    _iInnerLC
                    , link.SourceElementSet
                    , link.SourceQuantity//SourceQuantity
                    , this
                    , link.SourceElementSet
                    , link.SourceQuantity//SourceQuantity
                    , InternalLinkId(link.ID, 0));
            }
            else
            {
                throw new ExceptionSdk("Trying to add invalid link");
            }

            // Both maps are keyed by the external id; a duplicate id throws here, before the inner
            // component has seen the internal link.
            _linksExternal.Add(link.ID, link);
            _linksInternal.Add(link.ID, linkInternal);

            _iInnerLC.AddLink(linkInternal);
        }

        //********************RemoveLink*****************************
        public virtual void RemoveLink(string linkID)
        {
            // The internal entry is looked up by the external id; an unknown id throws
            // KeyNotFoundException after the external entry is already removed.
            _linksExternal.Remove(linkID);
            _iInnerLC.RemoveLink(_linksInternal[linkID].ID);
            _linksInternal.Remove(linkID);
        }

        /// <summary>
        /// Apply dataOperations to values
        /// </summary>
        /// <param name="time"></param>
        /// <param name="linkID"></param>
        /// <param name="iValueSet"></param>
        /// <returns>IValueSet</returns>
        protected IValueSet ApplyDataOperations(ITime time, string linkID, IValueSet iValueSet)
        {
            // Only links with at least one data operation have an entry (see Prepare), so links
            // without operations return the value set unchanged.
            if (_runTimes.ContainsKey(linkID))
            {
                // A time span is taken at its end.
                double modifiedJulianDay = Utilities.TimeToTimeStamp(time).ModifiedJulianDay;
                // Runtimes run in the order the link lists its data operations; each output feeds
                // the next.
                foreach (IDataOperationRuntime iDataOperationRuntime in _runTimes[linkID])
                {
                    iValueSet = iDataOperationRuntime.Transform(iValueSet, modifiedJulianDay);
                }
            }
            return iValueSet;
        }

        //********************GetValues*****************************
        public virtual IValueSet GetValues(ITime time, string linkID)
        {
            // The inner component calls back with internal ids ("X.0.Internal") while outside
            // callers use external ids; both are mapped to the external link.
            string linkIdExt = ExternalLinkId(linkID);
            ILink link = _linksExternal[linkIdExt];
            if (link.TargetComponent == this)
            {
                // The inner component asks for its input, so the request is forwarded to the
                // external source under the external id.
                IValueSet iValueSet = link.SourceComponent.GetValues(time, linkIdExt);
                return ApplyDataOperations(time, linkID, iValueSet);
            }
            else
                if (_linksInternal.ContainsKey(linkID))
                {
                    // Outside request for an output: the matching internal link is found by the
                    // external id and the inner component is queried with its internal id.
                    IValueSet iValueSet = _iInnerLC.GetValues(time, _linksInternal[linkID].ID);
                    return ApplyDataOperations(time, linkID, iValueSet);
                }
                else
                    if (_linksInternal.ContainsKey(_linksInternal[linkID].ID))
                    {
                        IValueSet iValueSet = _iInnerLC.GetValues(time, _linksInternal[linkID].ID);
                        return ApplyDataOperations(time, linkID, iValueSet);
                    }
                    else
                    {
                        throw new ExceptionSdk("LinkId not reconised: " + linkID);
                    }
        }
        public virtual string ModelDescription
        {
            // The suffix keeps the wrapper's model id and description distinct from those of the
            // inner component.
            get { return _iInnerLC.ModelDescription + _postfix; }
        }
        public virtual string ModelID
        {
            get { return _iInnerLC.ModelID + _postfix; }
        }
        public virtual string ComponentDescription
        {
            get { return _iInnerLC.ComponentDescription; }
        }
        public virtual string ComponentID
        {
            get { return _iInnerLC.ComponentID; }
        }

        //********************Initialize*****************************
        public virtual void Initialize(IArgument[] properties)
        {
            // === Get File and Type for inner LinkableComponent ===
            string assemblyName = null;
            string typeName = null;
            string debugFile = null;
            string debugSeverity = null;
            // Later arguments with the same key override earlier ones; unrecognised keys are
            // ignored here but still passed on to the inner component.
            foreach (IArgument argument in properties)
            {
                if (argument.Key == _argKeyAssembly)
                {
                    assemblyName = argument.Value;
                }
                else
                if (argument.Key == _argKeyType)
                {
                    typeName = argument.Value;
                }
                else
                if (argument.Key == _argKeyLoggerFile)
                {
                    debugFile = argument.Value;
                }
                else
                if (argument.Key == _argKeyLoggerSeverity)
                {
                    debugSeverity = argument.Value;
                }
            }
            // The severity is assigned even when no severity argument was given, so it may be
            // null.
            if (debugFile != null)
            {
                _logger = new LoggerFile(debugFile);
                _logger.Severity = debugSeverity;
            }
            if (assemblyName == null)
            {
                throw new ExceptionSdk("Missing argument " + _argKeyAssembly);
            }
            if (typeName == null)
            {
                throw new ExceptionSdk("Missing argument " + _argKeyType);
            }
            // === Get the Assembly with the inner LinkableComponent ===
            // Assembly path
            string iFilePath = Utilities.ResolveArgumentValue(Assembly.GetCallingAssembly().Location, _argKeyAssembly, assemblyName);

            FileInfo fileInfo = new FileInfo(iFilePath);
            if (!fileInfo.Exists)
            {
                throw new ExceptionSdk("Cannot find " + fileInfo.FullName);
            }
            // All arguments, including the wrapper's own keys, are handed on to the inner
            // component's Initialize.
            _args.AddRange(properties);
            // Make inner member and initialize it
            _iInnerLC = Utilities.Instantiate(fileInfo, typeName);
            _iInnerLC.Initialize(_args.ToArray());
        }

        //********************Dispose*****************************
        public virtual void Dispose()
        {
            _iInnerLC.Dispose();
        }
        //********************EarliestInputTime*****************************
        public virtual ITimeStamp EarliestInputTime
        {
            get { return _iInnerLC.EarliestInputTime; }
        }
        //********************Finish*****************************
        public virtual void Finish()
        {
            _iInnerLC.Finish();
        }

        //********************InputExchangeItemCount*****************************
        public virtual int InputExchangeItemCount
        {
            get { return _iInnerLC.InputExchangeItemCount; }
        }
        //********************OutputExchangeItemCount*****************************
        public virtual int OutputExchangeItemCount
        {
            get { return _iInnerLC.OutputExchangeItemCount; }
        }
        //********************GetInputExchangeItem*****************************
        public virtual IInputExchangeItem GetInputExchangeItem(int inputExchangeItemIndex)
        {
            return _iInnerLC.GetInputExchangeItem(inputExchangeItemIndex);
        }
        //********************GetOutputExchangeItem*****************************
        public virtual IOutputExchangeItem GetOutputExchangeItem(int outputExchangeItemIndex)
        {
            return _iInnerLC.GetOutputExchangeItem(outputExchangeItemIndex);
        }
        //********************Prepare*****************************
        public virtual void Prepare()
        {
            // The inner component is prepared before the transform runtimes are built, so its
            // element sets are ready before the link operations are set up.
            _iInnerLC.Prepare();
            // These are factories that know what a set of DataOperations mean
            List<IDataOperationRuntimeFactory> iDataOperationRuntimeFactories = new List<IDataOperationRuntimeFactory>();
            // Factories are tried in this order; the first one that recognises an operation id
            // provides its runtime.
            iDataOperationRuntimeFactories.Add(new OpenWeb.Sdk.DataOperations.Dalrinex.Factory(_logger));
            iDataOperationRuntimeFactories.Add(new OpenWeb.Sdk.DataOperations.Fenbeno.Factory(_logger));

            IDataOperationRuntime iDataOperationRuntime;
            IDataOperation iDataOperation;
            // Temporarily lists
            List<IDataOperationRuntime> iDataOperationRuntimes;
            List<IArgument> arguments = new List<IArgument>();
            // What DataOperations are defined for each link
            _runTimes.Clear();
            // Only outgoing links get transform runtimes; incoming links are skipped.
            foreach (ILink link in _linksExternal.Values)
            {
                if (link.TargetComponent != this)
                {
                    // A list of its own for each link, as _runTimes keeps it.
                    iDataOperationRuntimes = new List<IDataOperationRuntime>();
                    // What datatransform should be made
                    if (link.DataOperationsCount > 0)
                    {
                        for (int iDataOperationCount = 0; iDataOperationCount < link.DataOperationsCount; iDataOperationCount++)
                        {
                            iDataOperation = link.GetDataOperation(iDataOperationCount);
                            // We are going to find a DataOperationRuntime, so wea are not saving the resulting scale and offset we are searching for
                            // - Instead a Rutime instance with method Transform is sought after
                            iDataOperationRuntime = null;
                            foreach (IDataOperationRuntimeFactory iDataOperationRuntimeFactory in iDataOperationRuntimeFactories)
                            {
                                iDataOperationRuntime = iDataOperationRuntimeFactory.GetIfIdReconised(iDataOperation.ID);
                                if (iDataOperationRuntime != null)
                                {
                                    // Initialize Runtime and Transfer Arguments
                                    arguments.Clear();
                                    for (int iArgument = 0; iArgument < iDataOperation.ArgumentCount; iArgument++)
                                    {
                                        arguments.Add(iDataOperation.GetArgument(iArgument));
                                    }
                                    iDataOperationRuntime.InitialiseRun(link.SourceElementSet, link.TargetElementSet, arguments.ToArray());
                                    // Ready to run GetValues
                                    iDataOperationRuntimes.Add(iDataOperationRuntime);
                                    break;
                                }
                            }
                            // Every data operation on a link must be recognised by some factory,
                            // otherwise Prepare fails.
                            if (iDataOperationRuntime == null)
                            {
                                throw new ExceptionSdk("Cannot find ISmartRuntime for DataOperation " + iDataOperation.ID);
                            }
                        }
                    }
                    // Save all transforms related to this link, in correct order
                    // - Could be zero
                    if (iDataOperationRuntimes.Count > 0)
                    {
                        _runTimes.Add(link.ID, iDataOperationRuntimes);
                    }
                }
            }
        }
        //********************TimeHorizon*****************************
        public virtual ITimeSpan TimeHorizon
        {
            get { return _iInnerLC.TimeHorizon; }
        }
        //********************Validate*****************************
        public virtual string Validate()
        {
            return _iInnerLC.Validate();
        }

        #region IPublisher Members
        //########################################################################
        // Methods invoked by parent component
        //********************GetPublishedEventType*****************************
        public virtual EventType GetPublishedEventType(int providedEventTypeIndex)
        {
            // The inner component must also implement IPublisher; otherwise the cast yields null
            // and these calls throw.
            return (_iInnerLC as IPublisher).GetPublishedEventType(providedEventTypeIndex);
        }
        //********************GetPublishedEventTypeCount*****************************
        public virtual int GetPublishedEventTypeCount()
        {
            return (_iInnerLC as IPublisher).GetPublishedEventTypeCount();
        }
        //********************SendEvent*****************************
        public virtual void SendEvent(IEvent Event)
        {
            (_iInnerLC as IPublisher).SendEvent(Event);
        }
        //********************Subscribe*****************************
        public virtual void Subscribe(IListener listener, EventType eventType)
        {
            (_iInnerLC as IPublisher).Subscribe(listener, eventType);
        }
        //********************Unsubscribe*****************************
        public virtual void UnSubscribe(IListener listener, EventType eventType)
        {
            (_iInnerLC as IPublisher).UnSubscribe(listener, eventType);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Amend InnerLinkableComponret.omi.xml with Assembly and Type for inner LinkableComponent so
        /// that OpenMI_Standard2 file can be used with only default arguments for inout Assemply and Type
        /// </summary>
        /// <param name="innerOmiXml"></param>
        /// <param name="omiPath"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string ModifiedOmiXml(string innerOmiXml, DirectoryInfo omiPath, Type type)
        {
            FileInfo iFilePath;
            string typeName;
            {
                // Reads the inner component's assembly path and type from its omi file, then adds
                // them as the wrapper's arguments so the generated omi file only needs the default
                // keys.
                List<IArgument> args = Utilities.Arguments(innerOmiXml, omiPath, out iFilePath, out typeName);

                args.Add(
                    new Fenbeno.OpenMI.Sdk.Backbone.Argument(_argKeyAssembly, iFilePath.FullName, false, "Assembly of internal ILinkableComponent")
                );
                args.Add(
                    new Fenbeno.OpenMI.Sdk.Backbone.Argument(_argKeyType, typeName, false, "Typename of internal ILinkableComponent")
                );
                return Utilities.OmiXml(type, args.ToArray());
            }
        }

        #endregion
    }
}
