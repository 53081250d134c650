/*
 * Point-to-polyline operation labelled "Inverse", the label Base gives its ElementMapper in
 * InitialiseRun; IsValid accepts only pairs passing Base's value type, element type and non-empty
 * checks.
 */
using OpenMI.Standard;

namespace OpenWeb.Sdk.DataOperations.Fenbeno
{
	class PointToPolylineInverse : Base
	{
		public const string ClassId = "Fenbeno.Sdk.DataOperation.PointToPolyline.Inverse";

		public PointToPolylineInverse(ILogger logger) : base(ClassId, "Inverse", logger) { }

		public override bool IsValid(IInputExchangeItem inputExchangeItem, IOutputExchangeItem outputExchangeItem, IDataOperation[] selectedDataOperations) 
		{
			return SameValueTypesAndElementTypeAndNonEmpty(inputExchangeItem, outputExchangeItem);
		}

		#region IDataOperation Members

		/// <summary>
		/// Builds a fresh instance on the same logger and copies state only from a run-initialised
		/// source.
		/// </summary>
		public override object Clone()
		{
			PointToPolylineInverse dataOperation = new PointToPolylineInverse(Logger);
			dataOperation.InitiliseClone(this);
			
			return dataOperation;
		}

		#endregion
	}
}
