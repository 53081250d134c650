/*
 * Point-to-polygon operation labelled "Sum"; Base builds its ElementMapper from that label during
 * InitialiseRun, and IsValid relies on Base's value type, element type and non-empty checks.
 */
using OpenMI.Standard;

namespace OpenWeb.Sdk.DataOperations.Fenbeno
{
	class PointToPolygonSum : Base
	{
		public const string ClassId = "Fenbeno.Sdk.DataOperation.PointToPolygon.Sum";

		public PointToPolygonSum(ILogger logger) : base(ClassId, "Sum", logger) { }

		public override bool IsValid(IInputExchangeItem inputExchangeItem, IOutputExchangeItem outputExchangeItem, IDataOperation[] selectedDataOperations) 
		{
			return SameValueTypesAndElementTypeAndNonEmpty(inputExchangeItem, outputExchangeItem);
		}

		#region IDataOperation Members

		/// <summary>
		/// Shares the logger; InitiliseClone copies state only if this instance was
		/// run-initialised.
		/// </summary>
		public override object Clone()
		{
			PointToPolygonSum dataOperation = new PointToPolygonSum(Logger);			
			dataOperation.InitiliseClone(this);
			
			return dataOperation;
		}

		#endregion
	}
}
