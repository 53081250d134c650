/*
 * Point-to-polyline operation labelled "Nearest", which Base passes to its ElementMapper at
 * InitialiseRun; IsValid applies Base's checks for matching value type, a supported element type
 * pair and non-empty sets.
 */
using OpenMI.Standard;

namespace OpenWeb.Sdk.DataOperations.Fenbeno
{
	class PointToPolylineNearest : Base
	{
		public const string ClassId = "Fenbeno.Sdk.DataOperation.PointToPolyline.Nearest";

		public PointToPolylineNearest(ILogger logger) : base(ClassId, "Nearest", logger) { }

		public override bool IsValid(IInputExchangeItem inputExchangeItem, IOutputExchangeItem outputExchangeItem, IDataOperation[] selectedDataOperations) 
		{
			return SameValueTypesAndElementTypeAndNonEmpty(inputExchangeItem, outputExchangeItem);
		}

		#region IDataOperation Members

		/// <summary>
		/// The clone shares the logger and takes copied arguments and buffers only after a run
		/// initialisation.
		/// </summary>
		public override object Clone()
		{
			PointToPolylineNearest dataOperation = new PointToPolylineNearest(Logger);
			dataOperation.InitiliseClone(this);
			
			return dataOperation;
		}

		#endregion
	}
}
