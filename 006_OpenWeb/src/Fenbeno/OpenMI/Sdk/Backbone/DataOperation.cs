using System.Collections;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// Summary description for DataOperation.
	/// </summary>
	[System.Serializable]
	public class DataOperation : IDataOperation
	{
		#region Fields

		/// <summary>
		/// The identifier for the data operation
		/// </summary>
		private string _id;

		/// <summary>
		/// The IArguments that provide additional information about the data operation.
		/// </summary>
		private ArrayList _arguments = new ArrayList();

		#endregion Fields

		#region Class Methods

		/// <summary>
		/// Parameter-less constructor, needed for proper instantiation through .Net remoting and file based deserialization
		/// </summary>
		public DataOperation() {}

		/// <summary>
		/// The initializer imposes an overhead per DataType, storing all properties
		/// as keys and their values leads to extensive look-up times. 
		/// The initializer can be simply rebuilt to work by only using as many properties
		/// as there are fields in a DataType, but in that case the properties must be offered in a
		/// fixed order through all invocations and in all components.
		/// </summary>
		/// <param name="properties">The named properties of a DataType taken over into the backbone</param>
		public void Initialize(IArgument[] properties) { _arguments.AddRange(properties); }

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="source"></param>
		public DataOperation(IDataOperation source)
		{
			// The ID and the arguments are taken over in index order; each argument object is
			// added as GetArgument returns it, not cloned.
			ID = source.ID;
			for ( int i = 0; i < source.ArgumentCount; ++i )
			{
				AddArgument( source.GetArgument( i ) );
			}
		}

		/// <summary>
		/// Specific constructor
		/// </summary>
		/// <param name="ID"></param>
		public DataOperation(string ID) { _id = ID; }

		#endregion Class Methods

		#region IDataOperation Members

		/// <summary>
		/// Property ID of the IDataOperation
		/// </summary>
		public virtual string ID
		{
			get { return _id; }
			set { _id = value; }
		}

		public virtual int ArgumentCount { get { return _arguments.Count; } }

		/// <summary>
		/// This returns the live list, so changes made through it show in ArgumentCount and
		/// GetArgument. The setter replaces the whole list.
		/// </summary>
		public virtual ArrayList Arguments
		{
			get { return _arguments; }
			set { _arguments = value; }
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException outside 0 to ArgumentCount - 1, and
		/// InvalidCastException for an element that is not an IArgument.
		/// </summary>
		public virtual IArgument GetArgument(int argumentIndex) { return (IArgument)_arguments[argumentIndex]; }

		public virtual void AddArgument(IArgument argument) { _arguments.Add( argument ); }

		public virtual bool IsValid(IInputExchangeItem inputExchangeItem,
		                            IOutputExchangeItem outputExchangeItem,
		                            IDataOperation[] SelectedDataOperations)
		{
			// The SDK has no knowledge of what operations are implemented for a certain type of data
			return true;
		}

		#endregion

		public override bool Equals(object obj)
		{
			// The runtime types must match exactly, so a subclass instance never equals a plain
			// DataOperation, even with the same ID and arguments.
			if ( obj == null || GetType() != obj.GetType() )
			{
				return false;
			}
			DataOperation oDataOperation = (DataOperation)obj;
			// ID is dereferenced here, so this instance's ID must not be null.
			if ( !ID.Equals( oDataOperation.ID ) )
			{
				return false;
			}
			if ( !ArgumentCount.Equals( oDataOperation.ArgumentCount ) )
			{
				return false;
			}
			// Order matters: the same arguments in a different order make the operations unequal.
			for ( int i = 0; i < ArgumentCount; i++ )
			{
				if ( !GetArgument( i ).Equals( oDataOperation.GetArgument( i ) ) )
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			int hash = 0;

			if ( null != _id )
			{
				hash += _id.GetHashCode();
			}
			return hash;
		}
	}
}
