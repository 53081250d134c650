using System;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// A unit and its conversion to SI: si = value * ConversionFactorToSI + OffSetToSI.
	/// </summary>
	[Serializable]
	public class Unit : IUnit
	{
		private double _conversionFactorToSI = 1;
		private double _offSetToSI = 0;

		public Unit() {}

		public string ID { get; set; }

		public string Description { get; set; }

		public double ConversionFactorToSI
		{
			get { return _conversionFactorToSI; }
			set { _conversionFactorToSI = value; }
		}

		public double OffSetToSI
		{
			get { return _offSetToSI; }
			set { _offSetToSI = value; }
		}
	}
}
