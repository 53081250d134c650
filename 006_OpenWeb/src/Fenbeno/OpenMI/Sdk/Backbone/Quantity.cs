using System;
using OpenMI.Standard;
using ValueType = OpenMI.Standard.ValueType;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// What is exchanged: its id, kind of value, dimension and unit.
	/// </summary>
	[Serializable]
	public class Quantity : IQuantity
	{
		public Quantity() {}

		public string ID { get; set; }

		public string Description { get; set; }

		public ValueType ValueType { get; set; }

		public IDimension Dimension { get; set; }

		public IUnit Unit { get; set; }
	}
}
