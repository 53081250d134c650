/*
 * Records both ends of a connection (component, element set and quantity on each side) and an id,
 * all fixed at construction. It also keeps a growing list of data operations.
 */
using System;
using System.Collections.Generic;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// Connects a source component's output to a target component's input, with the data
	/// operations added to it, in the order they were added.
	/// </summary>
	[Serializable]
	public class Link : ILink
	{
		private ILinkableComponent _sourceComponent;
		private IElementSet _sourceElementSet;
		private IQuantity _sourceQuantity;
		private ILinkableComponent _targetComponent;
		private IElementSet _targetElementSet;
		private IQuantity _targetQuantity;
		private string _id;
		/// <summary>
		/// Kept in insertion order. GetDataOperation indexes that order, and nothing here removes
		/// or reorders entries.
		/// </summary>
		private List<IDataOperation> _dataOperations = new List<IDataOperation>();

		/// <summary>
		/// No argument is checked; nulls are stored as given.
		/// </summary>
		public Link(ILinkableComponent sourceComponent, IElementSet sourceElementSet, IQuantity sourceQuantity,
			ILinkableComponent targetComponent, IElementSet targetElementSet, IQuantity targetQuantity, string id)
		{
			_sourceComponent = sourceComponent;
			_sourceElementSet = sourceElementSet;
			_sourceQuantity = sourceQuantity;
			_targetComponent = targetComponent;
			_targetElementSet = targetElementSet;
			_targetQuantity = targetQuantity;
			_id = id;
		}

		public string ID { get { return _id; } }

		public ILinkableComponent SourceComponent { get { return _sourceComponent; } }

		public IElementSet SourceElementSet { get { return _sourceElementSet; } }

		public IQuantity SourceQuantity { get { return _sourceQuantity; } }

		public ILinkableComponent TargetComponent { get { return _targetComponent; } }

		public IElementSet TargetElementSet { get { return _targetElementSet; } }

		public IQuantity TargetQuantity { get { return _targetQuantity; } }

		public void AddDataOperation(IDataOperation dataOperation)
		{
			_dataOperations.Add(dataOperation);
		}

		public int DataOperationsCount { get { return _dataOperations.Count; } }

		public IDataOperation GetDataOperation(int dataOperationIndex)
		{
			// An index outside 0 to DataOperationsCount-1 throws from the list indexer.
			return _dataOperations[dataOperationIndex];
		}
	}
}
