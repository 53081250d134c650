/*
 * Polygon-to-polygon operation labelled "WeightedSum", the label Base uses to initialise its
 * ElementMapper; IsValid defers to Base's value type, element type and non-empty checks.
 */
using OpenMI.Standard;

namespace OpenWeb.Sdk.DataOperations.Fenbeno
{
	class PolygonToPolygonWeightedSum : Base
	{
		public const string ClassId = "Fenbeno.Sdk.DataOperation.PolygonToPolygon.WeightedSum";

		public PolygonToPolygonWeightedSum(ILogger logger) : base(ClassId, "WeightedSum", logger) { }

		public override bool IsValid(IInputExchangeItem inputExchangeItem, IOutputExchangeItem outputExchangeItem, IDataOperation[] selectedDataOperations) 
		{
			return SameValueTypesAndElementTypeAndNonEmpty(inputExchangeItem, outputExchangeItem);
		}

		#region IDataOperation Members

		/// <summary>
		/// Shares the logger with the new instance and copies state only after a run
		/// initialisation.
		/// </summary>
		public override object Clone()
		{
			PolygonToPolygonWeightedSum dataOperation = new PolygonToPolygonWeightedSum(Logger);			
			dataOperation.InitiliseClone(this);
			
			return dataOperation;
		}

		#endregion
	}
}
