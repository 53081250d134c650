using System;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// Names the coordinate system of an element set.
	/// </summary>
	[Serializable]
	public class SpatialReference : ISpatialReference
	{
		private string _id;

		public SpatialReference(string id)
		{
			_id = id;
		}

		public string ID { get { return _id; } }
	}
}
