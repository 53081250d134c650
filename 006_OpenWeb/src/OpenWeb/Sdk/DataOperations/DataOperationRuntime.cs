/*
 * Holds the argument store, logging and value buffers shared by the data operations, and runs a
 * transform. InitialiseRun records the source and target element sets and replaces all arguments.
 * Transform then copies an incoming scalar or vector set into _valuesIn, calls the subclass's
 * TransformScalar or TransformVector, and wraps _valuesOut as the result. Arguments are held
 * twice: in an ordered list for index access and in a dictionary keyed by lowercased key, and
 * every writer updates both. Typed getters read mandatory arguments and log and then throw when
 * one is missing or cannot be parsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fenbeno.OpenMI.Sdk.Backbone;


namespace OpenWeb.Sdk.DataOperations
{
	/// <summary>
	/// Abstract base class of  various Open WEB IDataOperations
	/// </summary>
	abstract class DataOperationRuntime : IDataOperationRuntime
	{
		//---------------------
		// Fields
		//---------------------
		string _id = null;
		/// <summary>
		/// Keeps arguments in insertion order, so ArgumentCount and GetArgument index them stably.
		/// </summary>
		readonly ArrayList _arguments = new ArrayList();
		/// <summary>
		/// Holds the same arguments keyed by lowercased key, so lookups ignore case: "Scale" and
		/// "scale" reach one entry.
		/// </summary>
		Dictionary<string, OpenMI.Standard.IArgument> _args = new Dictionary<string, OpenMI.Standard.IArgument>();
		Utilities.LoggerProxy _logger = null;
		/// <summary>
		/// Becomes true only in InitialiseRun; InitiliseClone copies state only from a source where
		/// it is set.
		/// </summary>
		bool _initialisedRun = false;
		//---------------------
		// Local pure virtual --> Instatiates implement here
		//---------------------
		protected OpenMI.Standard.IElementSet _from;
		protected OpenMI.Standard.IElementSet _to;

		/// <summary>
		/// Input buffer, sized on the first Transform call and reused afterwards; each vector takes
		/// three slots.
		/// </summary>
		protected double[] _valuesIn;
		/// <summary>
		/// Subclasses must fill this in TransformScalar or TransformVector, because Transform wraps
		/// it as the returned set.
		/// </summary>
		protected double[] _valuesOut;
		protected abstract void TransformScalar(double time);
		protected abstract void TransformVector(double time);

		//---------------------
		// Constructors + Deconstructor
		//---------------------
		protected DataOperationRuntime(string id, ILogger logger) 
		{
			_id = id;
			_logger = new Utilities.LoggerProxy(logger, _id);
		}

		protected void AddArguments (params OpenMI.Standard.IArgument[] args)
		{
			// To keep them ordered use the list for the decription and the hash index for fast matching of values
			_arguments.AddRange(args);

			// Dictionary.Add throws on a repeated lowercased key, so two arguments that differ
			// only in case cannot both be added here.
			for (int a = 0; a < args.Length; a++) { _args.Add(args[a].Key.ToLower(), args[a]); }
		}

		protected bool TryGetValue(string key, out OpenMI.Standard.IArgument iArg)
		{
			return _args.TryGetValue(key.ToLower(), out iArg);
		}

		// Optional variant
		protected bool TryGetValueDouble(string key, out double value)
		{
			value = 0.0;
			// A missing key leaves value at 0.0 and returns false.
			OpenMI.Standard.IArgument iArg; if (!TryGetValue(key, out iArg)) { return false; }

			// double.Parse follows the current culture; any parse failure is reported as false
			// rather than thrown.
			try { value = double.Parse(iArg.Value); }
			catch (Exception) { return false; }

			return true;
		}

		protected void Throw(string message)
		{
			// Logs before throwing, so the error reaches the logger even if the caller catches the
			// exception.
			Log(ELogSeverity.Error, message);
			throw new Exception(string.Format("{0}: {1}", _id, message));
		}

		protected OpenMI.Standard.IArgument GetMandatoryValue(string key)
		{
			OpenMI.Standard.IArgument iArg;
			// Throw never returns, so reaching the return means iArg was found.
			if (!TryGetValue(key, out iArg)) { Throw(string.Format("Missing DataOperation Argument \"{0}\"", key)); }

			return iArg;
		}

		protected double GetMandatoryValueDouble(string key)
		{
			OpenMI.Standard.IArgument iArg = GetMandatoryValue(key);

			try { return double.Parse(iArg.Value); }
			catch (Exception) { Throw(string.Format("DataOperation Argument \"{0}\" => \"{1}\", Cannot convert to double", iArg.Key, iArg.Value)); }

			// Throw always throws, but the language cannot see that, so this line gives the method
			// a way out; it is never reached.
			throw new Exception();
		}

		protected double? GetOptionalValueDouble(string key)
		{
			double? result = null;
			// Any failure, whether missing or unparsable, becomes null plus a warning; the
			// mandatory getter has already logged an error before throwing.
			try { result = GetMandatoryValueDouble(key); }
			catch (Exception) 
			{ 
				result = null;
				Log (ELogSeverity.Warning, string.Format ("Missing in invalid optional argument \"{0}\", defaulting to inactive", key));			
			}

			return result;
		}

		protected double GetMandatoryValueJulian(string key)
		{
			OpenMI.Standard.IArgument iArg = GetMandatoryValue(key);

			// A plain number is taken as already a modified Julian value, e.g. "51544.5" gives
			// 51544.5; only otherwise is the text parsed as a date and converted.
			try { return double.Parse(iArg.Value); }
			catch (Exception) 
			{
				try
				{
					DateTime dt = DateTime.Parse(iArg.Value);

					return global::Fenbeno.OpenMI.Sdk.DevelopmentSupport.CalendarConverter.Gregorian2ModifiedJulian(dt);	
				}
				catch (Exception) { Throw(string.Format("Mandatory DataOperation Argument \"{0}\" => \"{1}\", Cannot convert to Modified Julian", iArg.Key, iArg.Value));}
			}

			throw new Exception();
		}

		protected bool GetMandatoryValueBool(string key)
		{
			OpenMI.Standard.IArgument iArg = GetMandatoryValue(key);

			try { return bool.Parse(iArg.Value); }
			catch (Exception) { Throw(string.Format("Mandatory DataOperation Argument \"{0}\" => \"{1}\", Cannot convert to bool", iArg.Key, iArg.Value)); }

			throw new Exception();
		}

		protected ILogger Logger 
		{	get { return _logger.Logger;} 
		}
		//---------------------
		// Local implements
		//---------------------
		protected void Log(ELogSeverity severity, string message)
		{
			if (_logger != null) { _logger.Log(severity, string.Format("{0}: {1}", _id, message));}
		}

		//---------------------
		// OpenMI.Standard.IDataoperation Implements
		//---------------------
		// IDataOperation
		public void Initialize(OpenMI.Standard.IArgument[] properties)
		{
			// A given value replaces the default of the same key in place; other keys are added.
			foreach (OpenMI.Standard.IArgument property in properties)
			{
				OpenMI.Standard.IArgument old;
				// Replaces the argument in its existing list slot so the order is kept, while new
				// keys go to the end; the match ignores case.
				if (TryGetValue(property.Key, out old)) { _arguments[_arguments.IndexOf(old)] = property; }
				else { _arguments.Add(property); }
				_args[property.Key.ToLower()] = property;
			}
		}

		public string ID
		{
			get { return _id; }
		}
		
		public int ArgumentCount
		{
			get { return _arguments.Count; }
		}
		
		public OpenMI.Standard.IArgument GetArgument(int argumentIndex)
		{
			return (OpenMI.Standard.IArgument)_arguments[argumentIndex];
		}

		public bool InitialisedRun 
		{
			get {return _initialisedRun;}
		}

		protected void InitiliseClone (DataOperationRuntime from)
		{
			if (from.InitialisedRun)
			{
				// Copies the source's arguments out of its dictionary and reruns InitialiseRun.
				// That method is virtual, so subclass setup, such as building a mapper, also runs
				// for the clone.
				OpenMI.Standard.IArgument[] iArgArray = new OpenMI.Standard.IArgument[from._args.Values.Count];
				from._args.Values.CopyTo(iArgArray, 0);

				InitialiseRun(from._from, from._to, iArgArray);

				// The buffers are cloned, not shared, so the two instances never write into each
				// other's arrays.
				if (from._valuesIn  != null) { _valuesIn  = (double[])from._valuesIn.Clone();}
				if (from._valuesOut != null) { _valuesOut = (double[])from._valuesOut.Clone();}
			}
		}

		public virtual void InitialiseRun(OpenMI.Standard.IElementSet from, OpenMI.Standard.IElementSet to, OpenMI.Standard.IArgument[] args)
		{
			_initialisedRun = true;

			_from = from;
			_to   = to;

			// Clearing both stores discards any arguments set earlier by Initialize in favour of
			// args.
			_arguments.Clear();
			_args.Clear();

			AddArguments(args);
		}

		// simple (at cell centre) value transformation
		public virtual OpenMI.Standard.IValueSet Transform(OpenMI.Standard.IValueSet values, double timeCurrent)
		{
			OpenMI.Standard.IScalarSet scalarSetIn = values as OpenMI.Standard.IScalarSet;
			if (scalarSetIn != null)
			{
				if (_valuesIn == null) {_valuesIn = new double[scalarSetIn.Count];}
				for (int i = 0; i < scalarSetIn.Count; i++) {_valuesIn[i] = scalarSetIn.GetScalar(i);}

				TransformScalar(timeCurrent);

				return new ScalarSet(_valuesOut);
			}
			
			OpenMI.Standard.IVectorSet vectorSetIn = values as OpenMI.Standard.IVectorSet;
			if (vectorSetIn != null)
			{
				// Vectors are flattened as x, y, z triplets: two vectors fill slots 0 to 5.
				if (_valuesIn == null) {_valuesIn = new double[3 * vectorSetIn.Count];}

				for (int i = 0; i < vectorSetIn.Count; i++)
				{
					_valuesIn[3 * i    ] = vectorSetIn.GetVector(i).XComponent;
					_valuesIn[3 * i + 1] = vectorSetIn.GetVector(i).YComponent;
					_valuesIn[3 * i + 2] = vectorSetIn.GetVector(i).ZComponent;
				}

				TransformVector(timeCurrent);

				return NewVectorSet(_valuesOut);
			}

			// Any value set that is neither scalar nor vector ends here.
			throw new Exception (_id + ".Transform(...) Unreconisied IValueSet");
		}
		public virtual bool IsValid(OpenMI.Standard.IInputExchangeItem inputExchangeItem, OpenMI.Standard.IOutputExchangeItem outputExchangeItem, OpenMI.Standard.IDataOperation[] selectedDataOperations)
		{
			// Accepts every pairing unless a subclass overrides it.
			return true;
		}

		protected OpenMI.Standard.IVectorSet NewVectorSet(double[] values)
		{
			// Integer division drops a trailing partial triplet: 7 values give 2 vectors, and
			// fewer than 3 give an empty set.
			int count = values.Length / 3;

			if (count < 1) { return new VectorSet(); }

			Vector[] vectorArray = new Vector[count];
			for (int i = 0; i < count; i++)
			{
				vectorArray[i] = new Vector(values[3 * i], values[3 * i + 1], values[3 * i + 2]);
			}

			return new VectorSet(vectorArray);
		}

		#region Virtual IDataOperation implements
		/// <summary>
		/// Each subclass must return a new instance of its own type.
		/// </summary>
		public abstract object Clone();
		#endregion
	}
}
