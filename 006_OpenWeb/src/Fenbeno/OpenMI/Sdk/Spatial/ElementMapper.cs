using System;
using System.Collections.Generic;
using OpenMI.Standard;
using Fenbeno.OpenMI.Sdk.Backbone;

namespace Fenbeno.OpenMI.Sdk.Spatial
{
	/// <summary>
	/// Maps values on one element set onto another. Initialise builds, once, the weight of each
	/// source element in each target element from the (x, y) coordinates; MapValues then gives
	/// each target the weighted sum of the source values.
	/// <para>Nearest: the closest source element. Inverse: inverse-distance weights, distance to
	/// the power 1, normalised to sum 1; a source at distance 0 gives its value exactly.
	/// Mean and Sum: of the source points inside the target polygon. Value: of the source polygon
	/// that contains the target point. WeightedMean: shared area or length over the target's own;
	/// a polygon target of polylines has no length of its own, so there the shares of all
	/// sources are used. WeightedSum: shared area or length over the source's own, so totals are
	/// kept; a polygon source of polylines uses the shares of all targets in it.</para>
	/// <para>A target that no source reaches receives the missing value -999 (the ScalarSet
	/// default, which IsValid reports as invalid).</para>
	/// </summary>
	public class ElementMapper
	{
		public const double MissingValue = -999;

		private const string _idPrefix = "Fenbeno.Sdk.DataOperation.";

		/// <summary>
		/// The methods of each source and target kind.
		/// </summary>
		private static readonly Dictionary<string, string[]> _methods = new Dictionary<string, string[]>
		{
			{ "PointToPoint", new[] { "Nearest", "Inverse" } },
			{ "PointToPolyline", new[] { "Nearest", "Inverse" } },
			{ "PolylineToPoint", new[] { "Nearest", "Inverse" } },
			{ "PointToPolygon", new[] { "Mean", "Sum" } },
			{ "PolygonToPoint", new[] { "Value" } },
			{ "PolygonToPolygon", new[] { "WeightedMean", "WeightedSum" } },
			{ "PolylineToPolygon", new[] { "WeightedMean", "WeightedSum" } },
			{ "PolygonToPolyline", new[] { "WeightedMean", "WeightedSum" } },
		};

		private double[][] _weights;

		public ElementMapper() {}

		private static string Kind(ElementType elementType)
		{
			switch (elementType)
			{
				case ElementType.XYPoint: return "Point";
				case ElementType.XYPolyLine: return "Polyline";
				case ElementType.XYPolygon: return "Polygon";
			}
			return elementType.ToString();
		}

		/// <summary>
		/// The ids of the data operations that map from sourceType to targetType.
		/// </summary>
		public List<string> GetIDsForAvailableDataOperations(ElementType sourceType, ElementType targetType)
		{
			List<string> ids = new List<string>();
			string pair = Kind(sourceType) + "To" + Kind(targetType);
			string[] methods;
			if (_methods.TryGetValue(pair, out methods))
			{
				foreach (string method in methods)
					ids.Add(_idPrefix + pair + "." + method);
			}
			return ids;
		}

		public void Initialise(string methodDescription, IElementSet source, IElementSet target)
		{
			string pair = Kind(source.ElementType) + "To" + Kind(target.ElementType);
			string[] methods;
			if (!_methods.TryGetValue(pair, out methods) || Array.IndexOf(methods, methodDescription) < 0)
			{
				throw new ArgumentException(string.Format(
					"ElementMapper has no method \"{0}\" from {1} to {2}", methodDescription, source.ElementType, target.ElementType));
			}

			double[][][] from = Points(source), to = Points(target);
			bool fromPolygon = source.ElementType == ElementType.XYPolygon, toPolygon = target.ElementType == ElementType.XYPolygon;
			_weights = new double[target.ElementCount][];
			for (int t = 0; t < target.ElementCount; t++)
			{
				_weights[t] = new double[source.ElementCount];
				double[] row = _weights[t];
				for (int s = 0; s < source.ElementCount; s++)
				{
					switch (methodDescription)
					{
						case "Nearest":
						case "Inverse":
							row[s] = Distance(from[s], to[t]);
							break;
						case "Mean":
						case "Sum":
							row[s] = Inside(from[s][0], to[t]) ? 1 : 0;
							break;
						case "Value":
							row[s] = Inside(to[t][0], from[s]) ? 1 : 0;
							break;
						default:
							row[s] = Shared(fromPolygon, from[s], toPolygon, to[t]);
							break;
					}
				}
				switch (methodDescription)
				{
					case "Nearest":
						int nearest = 0;
						for (int s = 1; s < row.Length; s++)
							if (row[s] < row[nearest]) nearest = s;
						for (int s = 0; s < row.Length; s++)
							row[s] = (s == nearest) ? 1 : 0;
						break;
					case "Inverse":
						int exact = Array.IndexOf(row, 0.0);
						for (int s = 0; s < row.Length; s++)
							row[s] = exact >= 0 ? (s == exact ? 1 : 0) : 1 / row[s];
						Normalise(row, Sum(row));
						break;
					case "Mean":
						Normalise(row, Sum(row));
						break;
					case "Value":
						int first = Array.IndexOf(row, 1.0);
						for (int s = 0; s < row.Length; s++)
							row[s] = (s == first) ? 1 : 0;
						break;
					case "WeightedMean":
						Normalise(row, toPolygon && source.ElementType == ElementType.XYPolyLine
							? Sum(row) : Measure(toPolygon, to[t]));
						break;
				}
			}
			if (methodDescription == "WeightedSum")
			{
				for (int s = 0; s < source.ElementCount; s++)
				{
					double own = 0;
					if (fromPolygon && target.ElementType == ElementType.XYPolyLine)
						for (int t = 0; t < target.ElementCount; t++) own += _weights[t][s];
					else
						own = Measure(fromPolygon, from[s]);
					for (int t = 0; t < target.ElementCount; t++)
						_weights[t][s] = own > 0 ? _weights[t][s] / own : 0;
				}
			}
		}

		/// <summary>
		/// A new value set with one value per target element, of the kind given.
		/// </summary>
		public IValueSet MapValues(IValueSet values)
		{
			IScalarSet scalars = values as IScalarSet;
			if (scalars != null)
			{
				double[] v = new double[scalars.Count];
				for (int i = 0; i < v.Length; i++) v[i] = scalars.GetScalar(i);
				return new ScalarSet(Map(v));
			}
			IVectorSet vectors = (IVectorSet)values;
			double[] x = new double[vectors.Count], y = new double[vectors.Count], z = new double[vectors.Count];
			for (int i = 0; i < vectors.Count; i++)
			{
				IVector vector = vectors.GetVector(i);
				x[i] = vector.XComponent;
				y[i] = vector.YComponent;
				z[i] = vector.ZComponent;
			}
			x = Map(x);
			y = Map(y);
			z = Map(z);
			Vector[] mapped = new Vector[x.Length];
			for (int t = 0; t < mapped.Length; t++) mapped[t] = new Vector(x[t], y[t], z[t]);
			return new VectorSet(mapped);
		}

		private double[] Map(double[] values)
		{
			double[] mapped = new double[_weights.Length];
			for (int t = 0; t < mapped.Length; t++)
			{
				bool reached = false;
				for (int s = 0; s < values.Length; s++)
				{
					if (_weights[t][s] != 0)
					{
						mapped[t] += _weights[t][s] * values[s];
						reached = true;
					}
				}
				if (!reached) mapped[t] = MissingValue;
			}
			return mapped;
		}

		private static double Sum(double[] row)
		{
			double sum = 0;
			foreach (double w in row) sum += w;
			return sum;
		}

		private static void Normalise(double[] row, double by)
		{
			for (int s = 0; s < row.Length; s++)
				row[s] = by > 0 ? row[s] / by : 0;
		}

		/// <summary>
		/// The (x, y) of each vertex of each element.
		/// </summary>
		private static double[][][] Points(IElementSet set)
		{
			double[][][] points = new double[set.ElementCount][][];
			for (int e = 0; e < points.Length; e++)
			{
				points[e] = new double[set.GetVertexCount(e)][];
				for (int v = 0; v < points[e].Length; v++)
					points[e][v] = new[] { set.GetXCoordinate(e, v), set.GetYCoordinate(e, v) };
			}
			return points;
		}

		/// <summary>
		/// Between a point and a point, or a point and a polyline, whichever side is the point.
		/// </summary>
		private static double Distance(double[][] a, double[][] b)
		{
			if (a.Length > b.Length)
			{
				double[][] swap = a;
				a = b;
				b = swap;
			}
			if (b.Length == 1)
				return Math.Sqrt(Sq(a[0][0] - b[0][0]) + Sq(a[0][1] - b[0][1]));
			double min = double.MaxValue;
			for (int i = 0; i + 1 < b.Length; i++)
				min = Math.Min(min, SegmentDistance(a[0], b[i], b[i + 1]));
			return min;
		}

		private static double Sq(double x) { return x * x; }

		private static double SegmentDistance(double[] p, double[] a, double[] b)
		{
			double dx = b[0] - a[0], dy = b[1] - a[1];
			double length2 = dx * dx + dy * dy;
			double u = length2 > 0 ? ((p[0] - a[0]) * dx + (p[1] - a[1]) * dy) / length2 : 0;
			u = Math.Max(0, Math.Min(1, u));
			return Math.Sqrt(Sq(p[0] - a[0] - u * dx) + Sq(p[1] - a[1] - u * dy));
		}

		private static bool Inside(double[] p, double[][] polygon)
		{
			bool inside = false;
			for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
			{
				if ((polygon[i][1] > p[1]) != (polygon[j][1] > p[1])
					&& p[0] < (polygon[j][0] - polygon[i][0]) * (p[1] - polygon[i][1]) / (polygon[j][1] - polygon[i][1]) + polygon[i][0])
					inside = !inside;
			}
			return inside;
		}

		/// <summary>
		/// Area of a polygon, or length of a polyline.
		/// </summary>
		private static double Measure(bool polygon, double[][] p)
		{
			if (polygon)
				return Math.Abs(SignedArea(p));
			double length = 0;
			for (int i = 0; i + 1 < p.Length; i++)
				length += Math.Sqrt(Sq(p[i + 1][0] - p[i][0]) + Sq(p[i + 1][1] - p[i][1]));
			return length;
		}

		private static double SignedArea(double[][] p)
		{
			double area = 0;
			for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
				area += p[j][0] * p[i][1] - p[i][0] * p[j][1];
			return area / 2;
		}

		/// <summary>
		/// Area two polygons share, or length of a polyline inside a polygon.
		/// </summary>
		private static double Shared(bool sourcePolygon, double[][] source, bool targetPolygon, double[][] target)
		{
			if (sourcePolygon && targetPolygon)
				return SharedArea(source, target);
			if (sourcePolygon)
				return LengthInside(target, source);
			return LengthInside(source, target);
		}

		/// <summary>
		/// Each polygon is the signed sum of the triangles from its first vertex; triangles are
		/// convex, so each pair is clipped one against the other.
		/// </summary>
		private static double SharedArea(double[][] a, double[][] b)
		{
			double area = 0;
			for (int i = 1; i + 1 < a.Length; i++)
			{
				double[][] ta = Oriented(a[0], a[i], a[i + 1]);
				double signA = Math.Sign(SignedArea(new[] { a[0], a[i], a[i + 1] }));
				for (int j = 1; j + 1 < b.Length; j++)
				{
					double[][] tb = Oriented(b[0], b[j], b[j + 1]);
					double signB = Math.Sign(SignedArea(new[] { b[0], b[j], b[j + 1] }));
					if (signA != 0 && signB != 0)
						area += signA * signB * Math.Abs(SignedArea(Clip(ta, tb)));
				}
			}
			return Math.Abs(area);
		}

		private static double[][] Oriented(double[] p, double[] q, double[] r)
		{
			return SignedArea(new[] { p, q, r }) >= 0 ? new[] { p, q, r } : new[] { p, r, q };
		}

		/// <summary>
		/// Clips a polygon by a counter-clockwise convex polygon.
		/// </summary>
		private static double[][] Clip(double[][] subject, double[][] clip)
		{
			List<double[]> output = new List<double[]>(subject);
			for (int i = 0; i < clip.Length && output.Count > 0; i++)
			{
				double[] a = clip[i], b = clip[(i + 1) % clip.Length];
				List<double[]> input = output;
				output = new List<double[]>();
				for (int k = 0; k < input.Count; k++)
				{
					double[] p = input[k], q = input[(k + 1) % input.Count];
					double sp = Side(a, b, p), sq = Side(a, b, q);
					if (sp >= 0) output.Add(p);
					if ((sp >= 0) != (sq >= 0))
					{
						double u = sp / (sp - sq);
						output.Add(new[] { p[0] + u * (q[0] - p[0]), p[1] + u * (q[1] - p[1]) });
					}
				}
			}
			return output.Count < 3 ? new double[0][] : output.ToArray();
		}

		private static double Side(double[] a, double[] b, double[] p)
		{
			return (b[0] - a[0]) * (p[1] - a[1]) - (b[1] - a[1]) * (p[0] - a[0]);
		}

		/// <summary>
		/// Cuts each segment where it crosses the polygon's edges and adds the pieces whose middle
		/// lies inside.
		/// </summary>
		private static double LengthInside(double[][] line, double[][] polygon)
		{
			double length = 0;
			for (int i = 0; i + 1 < line.Length; i++)
			{
				double[] p = line[i], q = line[i + 1];
				List<double> cuts = new List<double> { 0, 1 };
				for (int k = 0, j = polygon.Length - 1; k < polygon.Length; j = k++)
				{
					double[] a = polygon[j], b = polygon[k];
					double d = (q[0] - p[0]) * (b[1] - a[1]) - (q[1] - p[1]) * (b[0] - a[0]);
					if (d == 0) continue;
					double u = ((a[0] - p[0]) * (b[1] - a[1]) - (a[1] - p[1]) * (b[0] - a[0])) / d;
					double v = ((a[0] - p[0]) * (q[1] - p[1]) - (a[1] - p[1]) * (q[0] - p[0])) / d;
					if (u > 0 && u < 1 && v >= 0 && v <= 1) cuts.Add(u);
				}
				cuts.Sort();
				double segment = Math.Sqrt(Sq(q[0] - p[0]) + Sq(q[1] - p[1]));
				for (int c = 0; c + 1 < cuts.Count; c++)
				{
					double m = (cuts[c] + cuts[c + 1]) / 2;
					if (Inside(new[] { p[0] + m * (q[0] - p[0]), p[1] + m * (q[1] - p[1]) }, polygon))
						length += (cuts[c + 1] - cuts[c]) * segment;
				}
			}
			return length;
		}
	}
}
