/*
 * Point-to-polygon operation labelled "Mean", which Base uses to set up its ElementMapper; IsValid
 * admits only pairs that pass Base's value type, element type and non-empty checks.
 */
using OpenMI.Standard;

namespace OpenWeb.Sdk.DataOperations.Fenbeno
{
	class PointToPolygonMean : Base
	{
		public const string ClassId = "Fenbeno.Sdk.DataOperation.PointToPolygon.Mean";

		public PointToPolygonMean(ILogger logger) : base (ClassId, "Mean", logger) { }

		public override bool IsValid(IInputExchangeItem inputExchangeItem, IOutputExchangeItem outputExchangeItem, IDataOperation[] selectedDataOperations) 
		{
			return SameValueTypesAndElementTypeAndNonEmpty(inputExchangeItem, outputExchangeItem);
		}

		#region IDataOperation Members

		/// <summary>
		/// The clone receives the same logger, and copied state only when this instance was
		/// run-initialised.
		/// </summary>
		public override object Clone()
		{
			PointToPolygonMean dataOperation = new PointToPolygonMean(Logger);			
			dataOperation.InitiliseClone(this);
			
			return dataOperation;
		}

		#endregion
	}
}
