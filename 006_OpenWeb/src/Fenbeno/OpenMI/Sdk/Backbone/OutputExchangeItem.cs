using System;
using System.Collections.Generic;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// An exchange item a component provides, with the data operations it offers, in the order
	/// they were added.
	/// </summary>
	[Serializable]
	public class OutputExchangeItem : ExchangeItem, IOutputExchangeItem
	{
		private List<IDataOperation> _dataOperations = new List<IDataOperation>();

		public OutputExchangeItem()
			: base()
		{
		}

		public void AddDataOperation(IDataOperation dataOperation)
		{
			_dataOperations.Add(dataOperation);
		}

		public int DataOperationCount { get { return _dataOperations.Count; } }

		public IDataOperation GetDataOperation(int dataOperationIndex)
		{
			return _dataOperations[dataOperationIndex];
		}
	}
}
