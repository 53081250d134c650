/*
 * Maps each spatial operation id to a maker and builds a new instance on request, with the logger
 * given at construction. For a source element type, it returns new instances of every operation
 * whose id begins with a name built from that type. No instance is cached, so each caller gets its
 * own.
 */
using System;
using System.Collections.Generic;
using OpenMI.Standard;

namespace OpenWeb.Sdk.DataOperations.Fenbeno
{
	/// <summary>
	/// Makes the spatial data operations by their ClassId, and lists them by the element type
	/// they map from.
	/// </summary>
	public class Factory : IDataOperationRuntimeFactory
	{
		private ILogger _logger;
		/// <summary>
		/// Keyed by each operation's ClassId. A repeated ClassId would make this initializer throw
		/// when a Factory is built, since Dictionary.Add rejects duplicate keys.
		/// </summary>
		private Dictionary<string, Func<ILogger, IDataOperationRuntime>> _makers = new Dictionary<string, Func<ILogger, IDataOperationRuntime>>
		{
			{ PointToPointInverse.ClassId, logger => new PointToPointInverse(logger) },
			{ PointToPointNearest.ClassId, logger => new PointToPointNearest(logger) },
			{ PointToPolygonMean.ClassId, logger => new PointToPolygonMean(logger) },
			{ PointToPolygonSum.ClassId, logger => new PointToPolygonSum(logger) },
			{ PointToPolylineInverse.ClassId, logger => new PointToPolylineInverse(logger) },
			{ PointToPolylineNearest.ClassId, logger => new PointToPolylineNearest(logger) },
			{ PolygonToPointValue.ClassId, logger => new PolygonToPointValue(logger) },
			{ PolygonToPolygonWeightedMean.ClassId, logger => new PolygonToPolygonWeightedMean(logger) },
			{ PolygonToPolygonWeightedSum.ClassId, logger => new PolygonToPolygonWeightedSum(logger) },
			{ PolygonToPolylineWeightedMean.ClassId, logger => new PolygonToPolylineWeightedMean(logger) },
			{ PolygonToPolylineWeightedSum.ClassId, logger => new PolygonToPolylineWeightedSum(logger) },
			{ PolylineToPointInverse.ClassId, logger => new PolylineToPointInverse(logger) },
			{ PolylineToPointNearest.ClassId, logger => new PolylineToPointNearest(logger) },
			{ PolylineToPolygonWeightedMean.ClassId, logger => new PolylineToPolygonWeightedMean(logger) },
			{ PolylineToPolygonWeightedSum.ClassId, logger => new PolylineToPolygonWeightedSum(logger) },
		};

		public Factory(ILogger logger)
		{
			_logger = logger;
		}

		public string Id { get { return "OpenWeb.Sdk.DataOperations.Fenbeno"; } }

		public string Description { get { return "Spatial mappings between points, polylines and polygons"; } }

		/// <summary>
		/// A new instance for each call, or null when the id is not one of these operations.
		/// </summary>
		public IDataOperationRuntime GetIfIdReconised(string id)
		{
			Func<ILogger, IDataOperationRuntime> make;
			// The null test comes first because Dictionary.TryGetValue throws
			// ArgumentNullException on a null key.
			return id != null && _makers.TryGetValue(id, out make) ? make(_logger) : null;
		}

		public IDataOperationRuntime[] GetBySourceElementType(ElementType type)
		{
			// The three XY types map to Point, Polyline and Polygon, and any other type falls back
			// to its enum name. For example, ElementType.XYPolyLine gives the prefix
			// "Fenbeno.Sdk.DataOperation.PolylineTo".
			string prefix = "Fenbeno.Sdk.DataOperation." + (type == ElementType.XYPoint ? "Point"
				: type == ElementType.XYPolyLine ? "Polyline" : type == ElementType.XYPolygon ? "Polygon" : type.ToString()) + "To";
			List<IDataOperationRuntime> operations = new List<IDataOperationRuntime>();
			foreach (KeyValuePair<string, Func<ILogger, IDataOperationRuntime>> maker in _makers)
			{
				// The match is case-sensitive. A type whose prefix matches no key gives an empty
				// array, not null.
				if (maker.Key.StartsWith(prefix))
					operations.Add(maker.Value(_logger));
			}
			return operations.ToArray();
		}
	}
}
