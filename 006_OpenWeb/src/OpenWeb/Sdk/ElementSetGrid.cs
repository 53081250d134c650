/*
 * Presents a Grid as an OpenMI element set of XYPoint elements, passing counts, ids and
 * coordinates through to the grid by element index.
 */
using OpenMI.Standard;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// A grid as an element set of points, one per grid element.
    /// </summary>
    public class ElementSetGrid : IElementSet
    {
        private string _id;
        private Grid _grid;

        public ElementSetGrid(string id, Grid grid)
        {
            _id = id;
            _grid = grid;
        }

        public Grid Grid { get { return _grid; } }

        public string ID { get { return _id; } }

        public ElementType ElementType { get { return ElementType.XYPoint; } }

        public int ElementCount { get { return _grid.ElementCount; } }

        public string GetElementID(int elementIndex) { return _grid.GetElementID(elementIndex); }

        /// <summary>
        /// Each element is a single vertex with no faces, so vertexIndex and faceIndex have no
        /// effect here.
        /// </summary>
        public int GetVertexCount(int elementIndex) { return 1; }

        public int GetFaceCount(int elementIndex) { return 0; }

        public int[] GetFaceVertexIndices(int elementIndex, int faceIndex) { return new int[0]; }

        /// <summary>
        /// Coordinates come from the grid by element index alone, so any vertexIndex gives the same
        /// point.
        /// </summary>
        public double GetXCoordinate(int elementIndex, int vertexIndex) { return _grid.GetX(elementIndex); }

        public double GetYCoordinate(int elementIndex, int vertexIndex) { return _grid.GetY(elementIndex); }

        public double GetZCoordinate(int elementIndex, int vertexIndex) { return _grid.GetZ(elementIndex); }
    }
}
