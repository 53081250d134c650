using System;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// A set of scalar values, one per element. The values are copied in, so the caller may
	/// reuse the array it passed.
	/// </summary>
	[Serializable]
	public class ScalarSet : IScalarSet
	{
		private double[] _values;
		private double _missingValueDefinition = -999;
		private double _compareDoublesEpsilon = 1e-10;

		public ScalarSet(double[] values)
		{
			_values = (double[])values.Clone();
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		public ScalarSet(IScalarSet source)
		{
			_values = new double[source.Count];
			for (int i = 0; i < _values.Length; i++)
			{
				_values[i] = source.GetScalar(i);
			}
		}

		/// <summary>
		/// The values themselves; writing an entry changes the set.
		/// </summary>
		public double[] data
		{
			get { return _values; }
			set { _values = value; }
		}

		public double MissingValueDefinition
		{
			get { return _missingValueDefinition; }
			set { _missingValueDefinition = value; }
		}

		/// <summary>
		/// Distance within which a value counts as the missing value; its sign is ignored, as a
		/// negative missing value gives a negative epsilon.
		/// </summary>
		public double CompareDoublesEpsilon
		{
			get { return _compareDoublesEpsilon; }
			set { _compareDoublesEpsilon = value; }
		}

		public int Count { get { return _values.Length; } }

		public double GetScalar(int elementIndex)
		{
			return _values[elementIndex];
		}

		public bool IsValid(int elementIndex)
		{
			return Math.Abs(_values[elementIndex] - _missingValueDefinition) > Math.Abs(_compareDoublesEpsilon);
		}
	}
}
