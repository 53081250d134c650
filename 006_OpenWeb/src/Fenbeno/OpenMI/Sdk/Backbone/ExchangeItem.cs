using System;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// A quantity on an element set; base of the input and output exchange items.
	/// </summary>
	[Serializable]
	public class ExchangeItem : IExchangeItem
	{
		private IQuantity _quantity;
		private IElementSet _elementSet;

		public ExchangeItem() {}

		public IQuantity Quantity
		{
			get { return _quantity; }
			set { _quantity = value; }
		}

		public IElementSet ElementSet
		{
			get { return _elementSet; }
			set { _elementSet = value; }
		}
	}
}
