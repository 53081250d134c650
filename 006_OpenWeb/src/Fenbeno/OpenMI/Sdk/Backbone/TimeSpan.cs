using System;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// A period between two time stamps; either bound may be null when it is not known.
	/// </summary>
	[Serializable]
	public class TimeSpan : ITimeSpan
	{
		private ITimeStamp _start;
		private ITimeStamp _end;

		public TimeSpan(ITimeStamp start, ITimeStamp end)
		{
			_start = start;
			_end = end;
		}

		public ITimeStamp Start { get { return _start; } }

		public ITimeStamp End { get { return _end; } }
	}
}
