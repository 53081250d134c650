/*
 * Holds three components fixed at construction. The copy constructor reads them from any IVector,
 * so the copy keeps no reference to its source.
 */
using System;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// A vector of three components.
	/// </summary>
	[Serializable]
	public class Vector : IVector
	{
		private double _x;
		private double _y;
		private double _z;

		public Vector(double x, double y, double z)
		{
			_x = x;
			_y = y;
			_z = z;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		public Vector(IVector source)
			: this(source.XComponent, source.YComponent, source.ZComponent)
		{
		}

		public double XComponent { get { return _x; } }

		public double YComponent { get { return _y; } }

		public double ZComponent { get { return _z; } }
	}
}
