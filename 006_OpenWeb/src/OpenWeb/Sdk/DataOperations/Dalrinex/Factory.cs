using System;
using System.Collections.Generic;
using OpenMI.Standard;

namespace OpenWeb.Sdk.DataOperations.Dalrinex
{
	/// <summary>
	/// Makes the interval and vector data operations by their ClassId. They work value by value,
	/// so they are offered for every source element type.
	/// </summary>
	public class Factory : IDataOperationRuntimeFactory
	{
		private ILogger _logger;
		private Dictionary<string, Func<ILogger, IDataOperationRuntime>> _makers = new Dictionary<string, Func<ILogger, IDataOperationRuntime>>
		{
			{ IntervalLimitedGradient.ClassId, logger => new IntervalLimitedGradient(logger) },
			{ IntervalLimitedMinMax.ClassId, logger => new IntervalLimitedMinMax(logger) },
			{ IntervalLinearConversion.ClassId, logger => new IntervalLinearConversion(logger) },
			{ OneToManyVector.ClassId, logger => new OneToManyVector(logger) },
		};

		public Factory(ILogger logger)
		{
			_logger = logger;
		}

		public string Id { get { return "OpenWeb.Sdk.DataOperations.Dalrinex"; } }

		public string Description { get { return "Interval conversions, limits and one to many vectors"; } }

		/// <summary>
		/// A new instance for each call, or null when the id is not one of these operations.
		/// </summary>
		public IDataOperationRuntime GetIfIdReconised(string id)
		{
			Func<ILogger, IDataOperationRuntime> make;
			return id != null && _makers.TryGetValue(id, out make) ? make(_logger) : null;
		}

		public IDataOperationRuntime[] GetBySourceElementType(ElementType type)
		{
			List<IDataOperationRuntime> operations = new List<IDataOperationRuntime>();
			foreach (Func<ILogger, IDataOperationRuntime> make in _makers.Values)
				operations.Add(make(_logger));
			return operations.ToArray();
		}
	}
}
