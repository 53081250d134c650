using System;
using System.Collections.Generic;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// An element of an element set: its vertices and faces, a face being a list of indices into
	/// this element's own vertices.
	/// </summary>
	[Serializable]
	public class Element
	{
		private string _id;
		private List<Vertex> _vertices = new List<Vertex>();
		private List<int[]> _faces = new List<int[]>();

		public Element(string id)
		{
			_id = id;
		}

		public string ID { get { return _id; } }

		public void AddVertex(Vertex vertex)
		{
			_vertices.Add(vertex);
		}

		public int VertexCount { get { return _vertices.Count; } }

		public Vertex GetVertex(int index)
		{
			return _vertices[index];
		}

		public void AddFace(int[] vertexIndices)
		{
			_faces.Add(vertexIndices);
		}

		public int FaceCount { get { return _faces.Count; } }

		public int[] GetFaceVertexIndices(int faceIndex)
		{
			return _faces[faceIndex];
		}
	}
}
