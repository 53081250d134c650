using OpenMI.Standard;
using Fenbeno.OpenMI.Sdk.Backbone;
using Fenbeno.OpenMI.Sdk.Spatial;

namespace OpenWeb.Sdk.DataOperations.Fenbeno
{
	/// <summary>
	/// Delegates all mapping to an ElementMapper built from the method name, so TransformScalar and
	/// TransformVector are never used.
	/// </summary>
	abstract class Base : DataOperationRuntime
	{
		private string _methodDescription;
		private ElementMapper _mapper;
		
		public Base(string id, string methodDescription, ILogger logger) : base(id, logger) 
		{
			_methodDescription = methodDescription;
		}

		public override void InitialiseRun(IElementSet source, IElementSet target, IArgument[] args)
		{
			base.InitialiseRun(source, target, args);

			// A new mapper is built on every InitialiseRun, so a change of element sets takes
			// effect.
			_mapper = new ElementMapper();
			_mapper.Initialise(_methodDescription, source, target);
		}

		protected override void TransformScalar(double time)
		{
			throw new System.NotImplementedException();
		}
		
		protected override void TransformVector(double time)
		{
			throw new System.NotImplementedException();
		}

		public override IValueSet Transform(IValueSet values, double timeCurrent)
		{
			// Only valid after InitialiseRun; before that the mapper is null.
			return _mapper.MapValues(values);
		}

		/// <summary>
		/// Rejects pairs that differ in value type, pairs of element types that this operation
		/// does not map from the output's to the input's, and empty element sets on either side.
		/// </summary>
		protected bool SameValueTypesAndElementTypeAndNonEmpty(IInputExchangeItem itemIn, IOutputExchangeItem itemOut)
		{
			if (itemIn.Quantity.ValueType != itemOut.Quantity.ValueType) { return false; }

			if (!new ElementMapper().GetIDsForAvailableDataOperations(itemOut.ElementSet.ElementType, itemIn.ElementSet.ElementType).Contains(ID)) { return false; }
			if (itemIn.ElementSet.ElementCount  <     1) { return false; }
			if (itemOut.ElementSet.ElementCount <     1) { return false; }

			return true;
		}
	}
}
