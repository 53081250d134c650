using System;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
    /// <summary>
    /// InputExchangeItem is a utility class that implements IInputExchangeItem.
    /// </summary>
	[Serializable]
	public class InputExchangeItem : ExchangeItem, IInputExchangeItem
	{
        /// <summary>
        /// Takes no arguments. All state is inherited from ExchangeItem.
        /// </summary>
        public InputExchangeItem()
            : base()
        {
        }
	}
}
