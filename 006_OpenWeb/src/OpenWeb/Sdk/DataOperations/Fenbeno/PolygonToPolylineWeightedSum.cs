/*
 * Polygon-to-polyline operation labelled "WeightedSum", which Base passes to its ElementMapper
 * during InitialiseRun; IsValid applies Base's checks on value type, the supported element type
 * pair and non-empty sets.
 */
using OpenMI.Standard;

namespace OpenWeb.Sdk.DataOperations.Fenbeno
{
	class PolygonToPolylineWeightedSum : Base
	{
		public const string ClassId = "Fenbeno.Sdk.DataOperation.PolygonToPolyline.WeightedSum";

		public PolygonToPolylineWeightedSum(ILogger logger) : base(ClassId, "WeightedSum", logger) { }

		public override bool IsValid(IInputExchangeItem inputExchangeItem, IOutputExchangeItem outputExchangeItem, IDataOperation[] selectedDataOperations) 
		{
			return SameValueTypesAndElementTypeAndNonEmpty(inputExchangeItem, outputExchangeItem);
		}

		#region IDataOperation Members

		/// <summary>
		/// Builds a fresh instance with this logger, and copies state only from a run-initialised
		/// source.
		/// </summary>
		public override object Clone()
		{
			PolygonToPolylineWeightedSum dataOperation = new PolygonToPolylineWeightedSum(Logger);			
			dataOperation.InitiliseClone(this);
			
			return dataOperation;
		}

		#endregion
	}
}
