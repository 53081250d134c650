/*
 * Polygon-to-polygon operation labelled "WeightedMean", which Base hands to its ElementMapper
 * during InitialiseRun; IsValid accepts only pairs passing Base's value type, element type and
 * non-empty checks.
 */
using OpenMI.Standard;

namespace OpenWeb.Sdk.DataOperations.Fenbeno
{
	class PolygonToPolygonWeightedMean : Base
	{
		public const string ClassId = "Fenbeno.Sdk.DataOperation.PolygonToPolygon.WeightedMean";

		public PolygonToPolygonWeightedMean(ILogger logger) : base(ClassId, "WeightedMean", logger) { }

		public override bool IsValid(IInputExchangeItem inputExchangeItem, IOutputExchangeItem outputExchangeItem, IDataOperation[] selectedDataOperations) 
		{
			return SameValueTypesAndElementTypeAndNonEmpty(inputExchangeItem, outputExchangeItem);
		}

		#region IDataOperation Members

		/// <summary>
		/// Creates a new instance on the same logger, copying state only from a run-initialised
		/// source.
		/// </summary>
		public override object Clone()
		{
			PolygonToPolygonWeightedMean dataOperation = new PolygonToPolygonWeightedMean(Logger);			
			dataOperation.InitiliseClone(this);
			
			return dataOperation;
		}

		#endregion
	}
}
