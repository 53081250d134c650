using System;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// The power of each base quantity; a new dimension is dimensionless.
	/// </summary>
	[Serializable]
	public class Dimension : IDimension
	{
		private double[] _powers = new double[Enum.GetValues(typeof(DimensionBase)).Length];

		public Dimension() {}

		public void SetPower(DimensionBase baseQuantity, double power)
		{
			_powers[(int)baseQuantity] = power;
		}

		public double GetPower(DimensionBase baseQuantity)
		{
			return _powers[(int)baseQuantity];
		}
	}
}
