/*
 * Polyline-to-point operation labelled "Nearest", which Base hands to its ElementMapper at
 * InitialiseRun; IsValid relies entirely on Base's value type, element type and non-empty checks.
 */
using OpenMI.Standard;

namespace OpenWeb.Sdk.DataOperations.Fenbeno
{
	class PolylineToPointNearest : Base
	{
		public const string ClassId = "Fenbeno.Sdk.DataOperation.PolylineToPoint.Nearest";

		public PolylineToPointNearest(ILogger logger) : base(ClassId, "Nearest", logger) { }

		public override bool IsValid(IInputExchangeItem inputExchangeItem, IOutputExchangeItem outputExchangeItem, IDataOperation[] selectedDataOperations) 
		{
			return SameValueTypesAndElementTypeAndNonEmpty(inputExchangeItem, outputExchangeItem);
		}

		#region IDataOperation Members

		/// <summary>
		/// Shares the logger; InitiliseClone copies state only when this instance was
		/// run-initialised.
		/// </summary>
		public override object Clone()
		{
			PolylineToPointNearest dataOperation = new PolylineToPointNearest(Logger);
			dataOperation.InitiliseClone(this);
			
			return dataOperation;
		}

		#endregion
	}
}
