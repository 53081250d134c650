/*
 * Stores elements in a list and answers the element-set queries by index. Each count, face or
 * coordinate query first picks the element at elementIndex, then its vertex or face list.
 * AddElement only appends, so an element's index is its insertion position and never shifts.
 */
using System;
using System.Collections.Generic;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// A set of elements, indexed in the order they were added.
	/// </summary>
	[Serializable]
	public class ElementSet : IElementSet
	{
		/// <summary>
		/// With the parameterless constructor, id and description start empty, not null. The
		/// element type is the enum's zero value and the spatial reference is null until set.
		/// </summary>
		private string _id = "";
		private string _description = "";
		private ElementType _elementType;
		private ISpatialReference _spatialReference;
		private List<Element> _elements = new List<Element>();

		public ElementSet() {}

		public ElementSet(string description, string id, ElementType elementType, ISpatialReference spatialReference)
		{
			_description = description;
			_id = id;
			_elementType = elementType;
			_spatialReference = spatialReference;
		}

		public string ID
		{
			get { return _id; }
			set { _id = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public ISpatialReference SpatialReference
		{
			get { return _spatialReference; }
			set { _spatialReference = value; }
		}

		public ElementType ElementType
		{
			get { return _elementType; }
			set { _elementType = value; }
		}

		public void AddElement(Element element)
		{
			_elements.Add(element);
		}

		public int ElementCount { get { return _elements.Count; } }

		public string GetElementID(int elementIndex)
		{
			// An index outside 0 to ElementCount-1 throws from the list indexer; nothing here
			// checks it first.
			return _elements[elementIndex].ID;
		}

		public int GetVertexCount(int elementIndex)
		{
			return _elements[elementIndex].VertexCount;
		}

		public int GetFaceCount(int elementIndex)
		{
			return _elements[elementIndex].FaceCount;
		}

		public int[] GetFaceVertexIndices(int elementIndex, int faceIndex)
		{
			// Face indices point into that element's own vertices, not into a vertex list shared
			// by the whole set.
			return _elements[elementIndex].GetFaceVertexIndices(faceIndex);
		}

		public double GetXCoordinate(int elementIndex, int vertexIndex)
		{
			// Reads the x field of the stored Vertex; the y and z methods below read the same
			// vertex's other fields.
			return _elements[elementIndex].GetVertex(vertexIndex).x;
		}

		public double GetYCoordinate(int elementIndex, int vertexIndex)
		{
			return _elements[elementIndex].GetVertex(vertexIndex).y;
		}

		public double GetZCoordinate(int elementIndex, int vertexIndex)
		{
			return _elements[elementIndex].GetVertex(vertexIndex).z;
		}
	}
}
