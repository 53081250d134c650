/*
 * Polygon-to-point operation labelled "Value", which Base uses to initialise its ElementMapper;
 * IsValid admits only pairs with matching value type, an element type pair that supports this id,
 * and non-empty sets.
 */
using OpenMI.Standard;
using Fenbeno.OpenMI.Sdk.Backbone;

namespace OpenWeb.Sdk.DataOperations.Fenbeno
{
	class PolygonToPointValue : Base
	{
		public const string ClassId = "Fenbeno.Sdk.DataOperation.PolygonToPoint.Value";

		public PolygonToPointValue(ILogger logger) : base (ClassId, "Value", logger) { }

		public override bool IsValid(IInputExchangeItem inputExchangeItem, IOutputExchangeItem outputExchangeItem, IDataOperation[] selectedDataOperations) 
		{
			return SameValueTypesAndElementTypeAndNonEmpty(inputExchangeItem, outputExchangeItem);
		}

		#region IDataOperation Members

		/// <summary>
		/// Keeps the same logger; state is copied only if this instance was run-initialised.
		/// </summary>
		public override object Clone()
		{
			PolygonToPointValue dataOperation = new PolygonToPointValue(Logger);			
			dataOperation.InitiliseClone(this);
			
			return dataOperation;
		}

		#endregion
	}
}
