/*
 * Polyline-to-polygon operation labelled "WeightedSum", the label Base passes to its ElementMapper
 * at InitialiseRun; IsValid applies Base's value type, element type and non-empty checks.
 */
using OpenMI.Standard;

namespace OpenWeb.Sdk.DataOperations.Fenbeno
{
	class PolylineToPolygonWeightedSum : Base
	{
		public const string ClassId = "Fenbeno.Sdk.DataOperation.PolylineToPolygon.WeightedSum";

		public PolylineToPolygonWeightedSum(ILogger logger) : base(ClassId, "WeightedSum", logger) { }

		public override bool IsValid(IInputExchangeItem inputExchangeItem, IOutputExchangeItem outputExchangeItem, IDataOperation[] selectedDataOperations) 
		{
			return SameValueTypesAndElementTypeAndNonEmpty(inputExchangeItem, outputExchangeItem);
		}

		#region IDataOperation Members

		/// <summary>
		/// The clone shares the logger and receives copied arguments and buffers only after a run
		/// initialisation.
		/// </summary>
		public override object Clone()
		{
			PolylineToPolygonWeightedSum dataOperation = new PolylineToPolygonWeightedSum(Logger);			
			dataOperation.InitiliseClone(this);
			
			return dataOperation;
		}

		#endregion
	}
}
