using System;

namespace Fenbeno.OpenMI.Sdk.DevelopmentSupport
{
	/// <summary>
	/// Converts between calendar dates and modified Julian days (days since 1858-11-17 00:00),
	/// with no time zone conversion.
	/// </summary>
	public static class CalendarConverter
	{
		private static readonly DateTime _epoch = new DateTime(1858, 11, 17, 0, 0, 0);

		public static double Gregorian2ModifiedJulian(DateTime date)
		{
			return (date - _epoch).Ticks / (double)System.TimeSpan.TicksPerDay;
		}

		public static DateTime ModifiedJulian2Gregorian(double modifiedJulianDay)
		{
			return new DateTime(_epoch.Ticks + (long)Math.Round(modifiedJulianDay * System.TimeSpan.TicksPerDay));
		}
	}
}
