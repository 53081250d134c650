using System;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// A point in time as a modified Julian day.
	/// </summary>
	[Serializable]
	public class TimeStamp : ITimeStamp
	{
		private double _modifiedJulianDay;

		public TimeStamp() {}

		public TimeStamp(double modifiedJulianDay)
		{
			_modifiedJulianDay = modifiedJulianDay;
		}

		/// <summary>
		/// Settable, so one instance can be reused while only its time changes.
		/// </summary>
		public double ModifiedJulianDay
		{
			get { return _modifiedJulianDay; }
			set { _modifiedJulianDay = value; }
		}

		public override string ToString()
		{
			return _modifiedJulianDay.ToString();
		}
	}
}
