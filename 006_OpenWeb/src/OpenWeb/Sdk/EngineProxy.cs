/*
 * Drives a remote model engine across a connection, speaking whichever of five engine interface
 * versions was chosen when it was built. Initialise sends the configuration text built by
 * RuntimeData and sets up flat double arrays for input values, per-input next-required times and
 * output values. DoTimeStep then sends the inputs with the current time and gets back the outputs
 * and the engine's next time, and Finish ends the run. SetValues writes OpenMI value sets into the
 * input array, and GetValues reads output slices back as scalar or vector sets, running any data
 * operations registered for that exchange. Initialise must run before the exchange and logging
 * methods, because they read _runtimeData and the arrays it sets up.
 */
using System;
using System.Collections.Generic;
using OpenWeb.Sdk.DataOperations;
using ScalarSet = Fenbeno.OpenMI.Sdk.Backbone.ScalarSet;
using TimeStamp = Fenbeno.OpenMI.Sdk.Backbone.TimeStamp;
using Vector = Fenbeno.OpenMI.Sdk.Backbone.Vector;
using VectorSet = Fenbeno.OpenMI.Sdk.Backbone.VectorSet;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Proxy to the Model code.
    /// </summary>
    [Serializable]
    public class EngineProxy
    { /// <summary>Record of Connection details</summary>
        /// <summary>
        /// Every engine call reads IEngineProxyBase from this connection and casts it to the
        /// interface named by _typeEngineInterface.
        /// </summary>
        IConnection _connection;
        ILogger _logger;
        /// <summary>
        /// Engine time returned by the last Initialise or DoTimeStep; it is sent with each
        /// DoTimeStep, and a later time lower than it is rejected.
        /// </summary>
        double _currentTime;
        /// <summary>
        /// Created afresh by each Initialise; it holds the exchange layout that maps link, quantity
        /// and element set ids to slices of the flat arrays.
        /// </summary>
        RuntimeData _runtimeData;
        /// <summary>
        /// Fixed in the constructor from the logger's Debug1 state, so a later change to the logger
        /// level does not turn array dumps on or off.
        /// </summary>
        bool logDataTransfer;
        /// <summary>
        /// Chosen by EngineInterface; every engine method branches on this value to pick the call
        /// signature it uses.
        /// </summary>
        Type _typeEngineInterface;
        
        /// <summary>
        /// Input values sent to the engine, packed by ExchangeIndex: one slot for each scalar and
        /// three consecutive slots for each vector.
        /// </summary>
        double[] _arrayIn;
        /// <summary>
        /// Holds one next-required time per input exchange, read through
        /// ExchangeIndex.ArrayIndexTime; some interface versions fill it from the engine's single
        /// returned time.
        /// </summary>
        double[] _arrayTimes;
        /// <summary>
        /// Output values received from the engine, read back by GetValuesBeforeDataOperations using
        /// the same packing as _arrayIn.
        /// </summary>
        double[] _arrayOut;
        /// <summary>Initialisation of the Model</summary>
        public EngineProxy(Type typeEngineInterface, IConnection connection, ILogger logger)
        {
            _logger = logger;
            _connection = connection;
            _typeEngineInterface = typeEngineInterface;
            
            // Only the three oldest interfaces trigger the deprecation warning; IEngineProxy4 and
            // IEngineProxy5 are accepted silently.
            if (_typeEngineInterface == typeof(IEngineProxy) ||
                _typeEngineInterface == typeof(IEngineProxy2) ||
                _typeEngineInterface == typeof(OpenWeb.Sdk.IEngineProxy3))
            {
                Log(ELogSeverity.Warning, "Using DEPRECATED interface " + _typeEngineInterface);
            }
            logDataTransfer = (_logger != null) && _logger.IsActive(ELogSeverity.Debug1);
        }

        /// <summary>
        /// Maps a configured name, short or namespace-qualified, to an interface type; for example
        /// "IEngine4" or "OpenWeb.Sdk.IEngine4" gives IEngineProxy4, and an unknown name such as
        /// "Foo" gives IEngineProxy.
        /// </summary>
        public static Type EngineInterface(string engineInterfaceName)
        {
            switch (engineInterfaceName)
            {
                case "IEngine":
                case "OpenWeb.Sdk.IEngine":
                    return typeof(IEngineProxy);
                case "IEngine2":
                case "OpenWeb.Sdk.IEngine2":
                    return typeof(IEngineProxy2);
                case "IEngine3":
                case "OpenWeb.Sdk.IEngine3":
                    return typeof(IEngineProxy3);
                case "IEngine4":
                case "OpenWeb.Sdk.IEngine4":
                    return typeof(IEngineProxy4);
                case "IEngine5":
                case "OpenWeb.Sdk.IEngine5":
                    return typeof(IEngineProxy5);
                default:
                    return typeof(IEngineProxy);//default for backwards compatibility
            }
        }

        /// <summary>
        /// A null logger drops the message, so the rest of the class can log without checking for
        /// one.
        /// </summary>
        void Log(ELogSeverity severity, string message)
        {
            if (_logger != null)
                _logger.Log(severity, message);
        }

        /// <summary>Ping to see we are running</summary>
        public int Ping()
        {
            // Version 5, 4 and 3 engines return an integer directly; the older interfaces return
            // text, which is interpreted below.
            IEngineProxyBase iConn = _connection.IEngineProxyBase;
            if (_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy5))
            {
                return ((OpenWeb.Sdk.IEngineProxy5)iConn).Ping();
            }
            if (_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy4))
            {
                return ((OpenWeb.Sdk.IEngineProxy4)iConn).Ping();
            }
            else if(_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy3))
            {
                return ((OpenWeb.Sdk.IEngineProxy3)iConn).Ping();
            }
            else
            {
                string message;
                ((OpenWeb.Sdk.IEngineProxy)iConn).Ping(out message);
                // Older servers report the ping result as text; ServerBase reports its log,
                // which holds an Error line while the server is in its error state.
                int ping;
                // A numeric reply such as "7" is returned as 7; other text goes to the log, then
                // gives -1 if it holds ",Error" and 42 otherwise.
                if (int.TryParse(message, out ping)) return ping;
                if (_logger is Logger) ((Logger)_logger).WriteLine(message);
                return message.Contains(",Error") ? -1 : 42;
            }
        }

        /// <summary>
        /// This call makes a single server request 
        /// which sends a packet of information to 
        /// the server, causing the server to 
        /// initialize the model engine and return 
        /// the vector of output values and the engine's 
        /// initial time to the SDK server.
        /// </summary>
        public double Initialise(Dictionary<string,string> properties, ILinkage linkage, List<IDataOperationRuntimeFactory> dataOperationFactories)
        {
            // Replacing _runtimeData discards any exchange layout from an earlier Initialise, so
            // calling it again rebuilds all indexes and arrays.
            _runtimeData = new RuntimeData(_logger);
            _runtimeData.Initialise(properties, linkage, dataOperationFactories);

            // The configuration contents are built before the arrays are sized and are sent to the
            // engine as its only setup input.
            string configContentsFile = _runtimeData.FileContents();

            // Version 5 leaves _arrayOut for the engine to fill through its ref parameter, and
            // version 4 allocates only the inputs; versions 3 and older allocate all three,
            // although their calls below replace times and outputs through out parameters.
            if (_typeEngineInterface == typeof(OpenWeb.Sdk.IEngineProxy5))
            {
                _arrayIn = Utilities.InitialiseLargeArray("DataIn", _runtimeData.ArraySizeIn, _logger);
                _arrayTimes = Utilities.InitialiseLargeArray("Times", _runtimeData.ArraySizeIn, _logger);
            }
            else if (_typeEngineInterface == typeof(OpenWeb.Sdk.IEngineProxy4))
            {
                _arrayIn = Utilities.InitialiseLargeArray("DataIn", _runtimeData.ArraySizeIn, _logger);
            }
            else if(_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy3) ||
                _typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy2) ||
                _typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy))
            {            
                _arrayIn = Utilities.InitialiseLargeArray("DataIn", _runtimeData.ArraySizeIn, _logger);
                _arrayTimes = Utilities.InitialiseLargeArray("Times", _runtimeData.ArraySizeIn, _logger);
                _arrayOut = Utilities.InitialiseLargeArray("DataOut", _runtimeData.ArraySizeOut, _logger);
            }
            else
            {
                // An interface type outside the five known versions cannot be driven, so it fails
                // here before the engine is contacted.
                throw new System.NotImplementedException("typeEngineInterface");
            }

            if (logDataTransfer)
            {
                Log(ELogSeverity.Debug2, "Initialise: ConfigFile ...\r\n" + configContentsFile);
            }
      
            string logMessages = "";
            IEngineProxyBase iConn = _connection.IEngineProxyBase;

            if (_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy5))
            {
                // Version 5 returns one start time rather than per-input times, so every input's
                // next-required time is set to it.
                _currentTime = ((OpenWeb.Sdk.IEngineProxy5)iConn).Initialise(configContentsFile,_runtimeData.ArraySizeIn,_runtimeData.ArraySizeOut,ref _arrayOut, out logMessages);
                for (int i = 0; i < _arrayTimes.Length; i++)
                {
                    _arrayTimes[i] = _currentTime;
                }
            }
            else if (_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy4))
            {
                _currentTime = ((OpenWeb.Sdk.IEngineProxy4)iConn).Initialise(configContentsFile,ref _arrayTimes,ref _arrayOut, out logMessages);
            }
            else if(_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy3))
            {
                _currentTime = ((OpenWeb.Sdk.IEngineProxy3)iConn).Initialise(configContentsFile,out _arrayTimes,out _arrayOut, out logMessages);
            }
            else if(_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy2) || _typeEngineInterface == typeof(OpenWeb.Sdk.IEngineProxy))
            {
                // The oldest interfaces return times but no outputs, so the outputs come from the
                // separate call that follows.
                _currentTime = ((OpenWeb.Sdk.IEngineProxy)iConn).Initialise(configContentsFile,out _arrayTimes, out logMessages);
                
                // InitialOutValues is treated as optional: any exception it throws, for example
                // when the connection does not implement IEngineProxy2, is swallowed and _arrayOut
                // keeps its current contents.
                try
                { 
                    // Optional function ...
                    ((OpenWeb.Sdk.IEngineProxy2)iConn).InitialOutValues(out _arrayOut);
                }
                catch (System.Exception) {}
            }
            else
            {
                throw new System.NotImplementedException("typeEngineInterface");
            }
            
            // Server log text is only written when the logger is the concrete Logger type; other
            // ILogger implementations never receive it.
            if (_logger is Logger)
            {
                ((Logger)_logger).WriteLine(logMessages);
            }
            
            // A negative start time is how the engine signals failure; the server-side exception
            // is fetched first so it can travel as the inner exception.
            if (_currentTime < 0)
            {
                // Get the detailed message ...
                OpenWeb.Sdk.ExceptionSdk exceptionException = GetServerException();
                throw new
                    OpenWeb.Sdk.ExceptionSdk("time = Initialise(...), time < 0", exceptionException);
            }

            if (logDataTransfer)
            {
                Log(ELogSeverity.Debug1, "Initialise: After ...\r\n"+LogInfo());
            }
            
        	return _currentTime;
        }
        

        /// <summary>
        /// This call makes a single server request 
        /// which sends a packet of information to 
        /// the server at the required time, 
        /// causing the server to update the vector of 
        /// input values, run a time step, and return 
        /// the vector of output values and the engine's 
        /// next time to the SDK server.
        /// </summary>
        public double DoTimeStep()
        {
            // Dumps both arrays before the call, so a debug log shows each step's inputs next to
            // the outputs logged after it.
            if (logDataTransfer)
            {
                Log(ELogSeverity.Debug2, "DoTimeStep: Before ...\r\n"+LogInfo());
            }

            string logMessages;
            double timeEngineNext;
            IEngineProxyBase iConn = _connection.IEngineProxyBase;
            if (_typeEngineInterface == typeof(OpenWeb.Sdk.IEngineProxy5))
            {
                // As in Initialise, the single next time from a version 5 engine is copied into
                // every input's next-required time.
                timeEngineNext = ((OpenWeb.Sdk.IEngineProxy5)iConn).DoTimeStep(_currentTime,ref _arrayIn,ref _arrayOut,out logMessages);
                for (int i = 0; i < _arrayTimes.Length; i++)
                {
                    _arrayTimes[i] = timeEngineNext;
                }
            }
            else if (_typeEngineInterface == typeof(OpenWeb.Sdk.IEngineProxy4))
            {
                timeEngineNext = ((OpenWeb.Sdk.IEngineProxy4)iConn).DoTimeStep(_currentTime,ref _arrayIn,ref _arrayTimes, ref _arrayOut,out logMessages);
            }
            else if(_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy3))
            {
                // For versions 3 and older the input array is passed by value, and the times and
                // outputs arrays are replaced by the instances the engine returns.
                timeEngineNext = ((OpenWeb.Sdk.IEngineProxy3)iConn).DoTimeStep(_currentTime,_arrayIn,out _arrayTimes,out _arrayOut,out logMessages);
            }
            else if(_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy2) || _typeEngineInterface == typeof(OpenWeb.Sdk.IEngineProxy))
            {
                timeEngineNext = ((OpenWeb.Sdk.IEngineProxy)iConn).PerformTimeStep(_currentTime,_arrayIn,out _arrayTimes,out _arrayOut,out logMessages);
            }
            else
            {
                throw new System.NotImplementedException("typeEngineInterface");
            }

            if (_logger is Logger)
            {
                ((Logger)_logger).WriteLine(logMessages);
            }
            
            // A negative time means the engine failed during the step.
            if (timeEngineNext < 0)
            {
                // Get the detailed message ...
                OpenWeb.Sdk.ExceptionSdk exceptionException = GetServerException();
                throw new
                    OpenWeb.Sdk.ExceptionSdk("time = DoTimeStep(...), time < 0", exceptionException);
            }

            // The time may stay the same but not go back; with _currentTime 100, a reply of 100 is
            // accepted and 99 throws.
            if (timeEngineNext < _currentTime)
            {
                // Get the detailed message ...
                OpenWeb.Sdk.ExceptionSdk exceptionException = GetServerException();
                throw new
                    OpenWeb.Sdk.ExceptionSdk("time = DoTimeStep(...), newTime < _currentTime", exceptionException);
            }
            // _currentTime is only advanced after both checks pass, so a failed step leaves the
            // previous time in place.
            _currentTime = timeEngineNext;
            
            if (logDataTransfer)
            {
                Log(ELogSeverity.Debug2, "DoTimeStep: After ...\r\n"+LogInfo());
            }
            
            return _currentTime;
        }
        /// <summary>
        /// This call makes a single server request 
        /// instructing the server to finish the model 
        /// run and release the resources it has been using. 
        /// This function should be called before closing the 
        /// server connection in the SDK since we are not 
        /// deploying the SEVER.close function for the same 
        /// purpose.
        /// </summary>
        public void Finish()
        {
            // Even if there is no Exception on the client side, an exception may have occured on the server
            // The return values should indicate an error if an exception occured in both cases


            string logMessages;
            // retValue starts at 0, and the oldest interfaces' Finish result is not read, so for
            // them this method throws only if the call itself throws.
            int retValue = 0;
            IEngineProxyBase iConn = _connection.IEngineProxyBase;
            if (_typeEngineInterface == typeof(OpenWeb.Sdk.IEngineProxy5))
            {
                retValue = ((OpenWeb.Sdk.IEngineProxy5)iConn).Finish(out logMessages);
            }
            else if (_typeEngineInterface == typeof(OpenWeb.Sdk.IEngineProxy4))
            {
                retValue = ((OpenWeb.Sdk.IEngineProxy4)iConn).Finish(out logMessages);
            }
            else if(_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy3))
            {
                retValue = ((OpenWeb.Sdk.IEngineProxy3)iConn).Finish(out logMessages);
            }
            else if(_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy2) ||
            _typeEngineInterface == typeof(OpenWeb.Sdk.IEngineProxy))
            {
                ((OpenWeb.Sdk.IEngineProxy)iConn).Finish(out logMessages);
            }
            else
            {
                throw new System.NotImplementedException("typeEngineInterface");
            }

            if (_logger is Logger)
            {
                ((Logger)_logger).WriteLine(logMessages);
            }
 
            // A nonzero result from a version 3, 4 or 5 engine is reported together with the
            // server's stored exception.
            if (retValue != 0)
            {
                // Get the detailed message ...
                OpenWeb.Sdk.ExceptionSdk exceptionException = GetServerException();
                throw new
                    OpenWeb.Sdk.ExceptionSdk("Finish(...) != 0", exceptionException);
            }
            
        }

        /// <summary>
        /// Asks the server for its last error as text and turns it into an ExceptionSdk; it returns
        /// null when the server reports nothing.
        /// </summary>
        private ExceptionSdk GetServerException()
        {   
            string serializedException = null;
            IEngineProxyBase iConn = _connection.IEngineProxyBase;
            if (_typeEngineInterface == typeof(OpenWeb.Sdk.IEngineProxy5))
            {
                serializedException = ((OpenWeb.Sdk.IEngineProxy5)iConn).Exception();
            }
            else if (_typeEngineInterface == typeof(OpenWeb.Sdk.IEngineProxy4))
            {
                serializedException = ((OpenWeb.Sdk.IEngineProxy4)iConn).Exception();
            }
            else if(_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy3))
            {
                serializedException = ((OpenWeb.Sdk.IEngineProxy3)iConn).Exception();
            }
            else if(_typeEngineInterface ==  typeof(OpenWeb.Sdk.IEngineProxy2) ||
                _typeEngineInterface == typeof(OpenWeb.Sdk.IEngineProxy))
            {
                ((OpenWeb.Sdk.IEngineProxy)iConn).GetXMLSerialisedException(out serializedException);
            }
            else
            {
                throw new System.NotImplementedException("typeEngineInterface");
            }
            
            //attempt to deserialise 
            if (serializedException == null) {return null;	}
            // The text is first tried as a serialised ExceptionSdk; if DeSerialise throws, the
            // same text becomes a plain exception message.
            try
            {
                return ExceptionSdk.DeSerialise(serializedException);
            }
            catch (Exception)
            {
                //not a serialised exception object
            }
            //assume is a string message
            return new ExceptionSdk(serializedException);
        }
        #region Interface Exchange

        /// <summary>
        /// A core function for values copying
        /// </summary>
        public void SetValues(string linkId, string quantityId, string elementSetId, OpenMI.Standard.IValueSet values)
        {
            // The combined id keys both the exchange index lookup and the data operations, so the
            // same three ids must be used for the same exchange.
            string key = Utilities.MakeUniqueId(linkId, quantityId, elementSetId);

            ExchangeIndex index = _runtimeData.GetExchangeIndexIn(key, linkId, quantityId, elementSetId);
            // The value count must match the layout exactly; a short or long set is rejected
            // before any slot of _arrayIn is written.
            if (values.Count != index.ValueCount)
            {
                throw new Exception(string.Format("Array Length missmmatch, expected {0} but received ... SetValues({1}, {2}, {3}, values[{4}])", index.ValueCount,linkId,quantityId,elementSetId,values.Count));
            }

            // Values are written from the exchange's start slot onward and overwrite what the
            // previous step sent for this exchange.
            int arrayIndex = index.ArrayIndexStart;
            //VALUESET: could be either a ScalarSet or a VectorSet
        	if (values is OpenMI.Standard.IScalarSet)
            {
                OpenMI.Standard.IScalarSet valueSet = (OpenMI.Standard.IScalarSet)values;
                if (index.ValueType != OpenMI.Standard.ValueType.Scalar)
                {
                    // Error message
                    throw new Exception(string.Format("Inconsistant ValueSet definition: {0},{1}", quantityId, elementSetId));
                }

                // Scalars are copied one per slot, so with ArrayIndexStart 10 and four values,
                // slots 10 to 13 are written.
                for (int i = 0; i < valueSet.Count; i++)
                {
                    _arrayIn[arrayIndex + i] = valueSet.GetScalar(i);
                    
                }
            }
        	else if (values is OpenMI.Standard.IVectorSet)
            {
                OpenMI.Standard.IVectorSet valueSet = (OpenMI.Standard.IVectorSet)values;
                if (index.ValueType != OpenMI.Standard.ValueType.Vector)
                {
                    // Error message
                    throw new Exception(string.Format("Inconsistant ValueSet definition: {0},{1}", quantityId, elementSetId));
                }
                
                // Vectors take three slots each in x, y, z order; with ArrayIndexStart 10, vector
                // 2 fills slots 16, 17 and 18.
                for (int i = 0; i < valueSet.Count; i++)
                {
                    OpenMI.Standard.IVector vector = valueSet.GetVector(i);
                    _arrayIn[arrayIndex + 3 * i] = vector.XComponent;
                    _arrayIn[arrayIndex + 3 * i + 1] = vector.YComponent;
                    _arrayIn[arrayIndex + 3 * i + 2] = vector.ZComponent;
                }
            }
        }

    	/// <summary>
        /// A core function for values copying
        /// </summary>
        public OpenMI.Standard.IValueSet GetValues(string linkId, string quantityId, string elementSetId, double timeCurrent)
        {
            // The raw slice from _arrayOut is read first, then any data operations are applied to
            // it.
            string key = Utilities.MakeUniqueId(linkId, quantityId, elementSetId);
            OpenMI.Standard.IValueSet output = GetValuesBeforeDataOperations(key, linkId, quantityId, elementSetId);
            // Data operations for this key run in list order, each taking the previous result as
            // its input and the caller's time as its time argument.
            if (_runtimeData.DataOperations.ContainsKey(key))
            {
                Log(ELogSeverity.Progress, string.Format("Applying DataOperations on: " + Utilities.ToString(output)));
                foreach (OpenWeb.Sdk.DataOperations.IDataOperationRuntime dataOperation in _runtimeData.DataOperations[key])
                {
                    output = dataOperation.Transform(output,timeCurrent);
                    Log(ELogSeverity.Debug2,string.Format("Applied DataOperation \"{0}\" to create: {1}",dataOperation.ID,Utilities.ToString(output)));
                }
                Log(ELogSeverity.Progress, string.Format("Applied All DataOperations, now: " + Utilities.ToString(output)));
            }
            return output;
        }


        /// <summary>
        /// Copies one output exchange out of _arrayOut into a new value set, so later changes to
        /// the array do not alter the returned set.
        /// </summary>
        public OpenMI.Standard.IValueSet GetValuesBeforeDataOperations(string key, string linkId, string quantityId, string elementSetId)
        {
            ExchangeIndex index = _runtimeData.GetExchangeIndexOut(key,linkId, quantityId, elementSetId);

            //VALUESET: can be ScalarSet or VectorSet
            if (index.ValueType == OpenMI.Standard.ValueType.Scalar)
            {
                // For scalars the slice length equals the number of values.
                int valueCount = index.Length;
                double[] values = new double[valueCount];
                for (int i = 0; i < valueCount; i++)
                {
                    values[i] = _arrayOut[index.ArrayIndexStart + i];
                }
                return new ScalarSet(values);
            }
            if (index.ValueType == OpenMI.Standard.ValueType.Vector)
            {
                // For vectors the slice length counts slots, so a Length of 9 gives 3 vectors read
                // from consecutive x, y, z triples.
                int valueCount = index.Length / 3;
                Vector[] values = new Vector[valueCount];
                for (int i = 0; i < valueCount; i++)
                {
                    values[i] = new Vector(_arrayOut[index.ArrayIndexStart + 3 * i],
                                           _arrayOut[index.ArrayIndexStart + 3 * i + 1],
                                           _arrayOut[index.ArrayIndexStart + 3 * i + 2]);
                }
                return new VectorSet(values);
            }
            // A value type that is neither scalar nor vector gives null rather than an exception.
            return null;
        }


        /// <summary>
        /// A core function for values copying
        /// </summary>
        public OpenMI.Standard.ITimeStamp GetDataInNextUpdateTime(string key, string linkId, string quantityId, string elementSetId)
        {
            // Returns the time the engine next needs this input, taken from the slot for this
            // exchange in _arrayTimes.
            ExchangeIndex index = _runtimeData.GetExchangeIndexIn(key,linkId, quantityId, elementSetId);
            return new TimeStamp(_arrayTimes[index.ArrayIndexTime]);
        }

        
        #endregion
        #region Logging Functions

        /// <summary>
        /// Builds a table of every input exchange: its start slot, length, type, value count, ids
        /// and next-required time, followed by its values.
        /// </summary>
        public string LogInfoArrayIn()
        {
            string format = "  {0,5} {1,6} {2,4} {3,5}";
            string logMessage;
            // An empty input array returns just this header line, skipping the table.
            logMessage = string.Format("Input Array Length {0}, [0..{1})\r\n", _arrayIn.Length, _arrayIn.Length);
            if (_arrayIn.Length == 0)
            {
                return logMessage;
            }
            logMessage += "  Index Length   Type Count Link \"Quantity\",\"ElementSet\" (TimeNextRequired) = [Values]\r\n";
            logMessage += "  ===== ====== ====== ===== ==== =======================\r\n";
            
            foreach (KeyValuePair<string, ExchangeIndex> kvp in _runtimeData.ExchangeIndexsIn)
            {
                logMessage += string.Format(format,kvp.Value.ArrayIndexStart,kvp.Value.Length,kvp.Value.ValueType == OpenMI.Standard.ValueType.Scalar ? "Scalar" : "Vector",kvp.Value.ValueCount);
                // An index with no matching ids gets only a line break, and its values still
                // follow.
                if (!_runtimeData.ExchangeIdsIn.ContainsKey(kvp.Key))
                {
                    logMessage += "\r\n";
                }
                else
                {
                    logMessage += string.Format(" {0,4} \"{1}\",\"{2}\" ({3:G})",
                                                _runtimeData.ExchangeIdsIn[kvp.Key].IdLink,
                                                _runtimeData.ExchangeIdsIn[kvp.Key].IdQuantity,
                                                _runtimeData.ExchangeIdsIn[kvp.Key].IdElementSet,
                                                _arrayTimes[kvp.Value.ArrayIndexTime].ToString());
                }
                
                // Prints this exchange's slice of the array with eight significant digits, ten
                // values per row.
                logMessage += Utilities.FormatAsMatrix("", _arrayIn, "g8", 10,kvp.Value.ArrayIndexStart, kvp.Value.Length);
                logMessage += "\r\n";

            }
            return logMessage;
        }

        /// <summary>
        /// Same table as LogInfoArrayIn but for outputs, which have no next-required time column.
        /// </summary>
        public string LogInfoArrayOut()
        {
            string format = "  {0,5} {1,6} {2,4} {3,5}";
            string logMessage;
            logMessage = string.Format("Output Array Length {0}, [0..{1})\r\n", _arrayOut.Length, _arrayOut.Length);
            if (_arrayOut.Length == 0)
            {
                return logMessage;
            }
            logMessage += "  Index Length   Type Count Link \"Quantity\",\"ElementSet\" (TimeNextRequired) = [Values]\r\n";
            logMessage += "  ===== ====== ====== ===== ==== =======================\r\n";

            foreach (KeyValuePair<string, ExchangeIndex> kvp in _runtimeData.ExchangeIndexsOut)
            {
                logMessage += string.Format(format,kvp.Value.ArrayIndexStart,kvp.Value.Length,kvp.Value.ValueType == OpenMI.Standard.ValueType.Scalar ? "Scalar" : "Vector",kvp.Value.ValueCount);

                if (!_runtimeData.ExchangeIdsOut.ContainsKey(kvp.Key))
                {
                    logMessage += "\r\n";
                }
                else
                {
                    // Output rows show the link, quantity and element set ids only, without a
                    // time.
                    logMessage += string.Format(" {0,4} \"{1}\",\"{2}\"",_runtimeData.ExchangeIdsOut[kvp.Key].IdLink, _runtimeData.ExchangeIdsOut[kvp.Key].IdQuantity, _runtimeData.ExchangeIdsOut[kvp.Key].IdElementSet);
                }
                
                
                logMessage += Utilities.FormatAsMatrix("",  _arrayOut, "g8", 10, kvp.Value.ArrayIndexStart, kvp.Value.Length);
                logMessage += "\r\n";

            }
            return logMessage;
        }
        /// <summary>
        /// Joins the input and output tables; Initialise and DoTimeStep call it only when
        /// logDataTransfer is set.
        /// </summary>
        public string LogInfo()
        {
            string logMessage = LogInfoArrayIn();
            logMessage += LogInfoArrayOut();

            return logMessage;
        }
        #endregion

    }
}
