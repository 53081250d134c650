/*
 * Point-to-point operation labelled "Nearest", which Base passes to its ElementMapper at
 * InitialiseRun; IsValid defers entirely to Base's value type, element type and non-empty checks.
 */
using OpenMI.Standard;

namespace OpenWeb.Sdk.DataOperations.Fenbeno
{
	class PointToPointNearest : Base
	{
		public const string ClassId = "Fenbeno.Sdk.DataOperation.PointToPoint.Nearest"	;

		public PointToPointNearest(ILogger logger) : base(ClassId, "Nearest", logger) { }

		public override bool IsValid(IInputExchangeItem inputExchangeItem, IOutputExchangeItem outputExchangeItem, IDataOperation[] selectedDataOperations) 
		{
			return SameValueTypesAndElementTypeAndNonEmpty(inputExchangeItem, outputExchangeItem);
		}

		#region IDataOperation Members

		/// <summary>
		/// The new instance shares the logger and copies arguments and buffers only after a run
		/// initialisation.
		/// </summary>
		public override object Clone()
		{
			PointToPointNearest dataOperation = new PointToPointNearest(Logger);

			dataOperation.InitiliseClone(this);
			
			return dataOperation;
		}

		#endregion
	}
}
