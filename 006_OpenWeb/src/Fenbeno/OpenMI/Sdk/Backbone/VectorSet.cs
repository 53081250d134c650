using System;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// A set of vectors, one per element.
	/// </summary>
	[Serializable]
	public class VectorSet : IVectorSet
	{
		private IVector[] _vectors;

		/// <summary>
		/// An empty set.
		/// </summary>
		public VectorSet()
		{
			_vectors = new IVector[0];
		}

		public VectorSet(IVector[] vectors)
		{
			_vectors = (IVector[])vectors.Clone();
		}

		public int Count { get { return _vectors.Length; } }

		public IVector GetVector(int elementIndex)
		{
			return _vectors[elementIndex];
		}

		public bool IsValid(int elementIndex)
		{
			return true;
		}
	}
}
