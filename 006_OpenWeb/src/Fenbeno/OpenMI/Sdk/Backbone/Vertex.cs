using System;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
    /// <summary>
    /// An is a wrapper class for a 3D X,Y,Z value of a double value
    /// </summary>
    [Serializable]
    public class Vertex
    {
        private double _x;
        private double _y;
        private double _z;

        /// <summary>
        /// Constructor
        /// </summary>
        public Vertex()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x">value of x (3d Cartesian)</param>
        /// <param name="y">value of y (3d Cartesian)</param>
        /// <param name="z">value of z (3d Cartesian)</param>
        public Vertex(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        /// <summary>
        /// Clone constructor
        /// </summary>
        /// <param name="source">source vertex</param>
        public Vertex(Vertex source)
        {
            // Copies the three coordinates into a new object, so later changes to the source do
            // not affect this vertex.
            x = source.x;
            y = source.y;
            z = source.z;
        }

        /// <summary>
        /// Property for x 
        /// </summary>
        public double x
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// Property for y 
        /// </summary>
        public double y
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// Property for z 
        /// </summary>
        public double z
        {
            get { return _z; }
            set { _z = value; }
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">Object to compare with current</param>
        /// <returns>true if equal else false</returns>
        public override bool Equals(object obj)
        {
            // Only an object of exactly the same runtime type can be equal, so an instance of a
            // subclass never equals a plain Vertex.
            if (obj == null || GetType() != obj.GetType())
                return false;

            Vertex vertex = (Vertex)obj;

            // The comparison is exact, so coordinates that differ only by rounding are unequal. A
            // vertex holding NaN is never equal even to itself.
            return (x == vertex.x && y == vertex.y && z == vertex.z);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. GetHashCode is suitable 
        /// for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>Hash for the vertex (sum of the hashes)</returns>
        public override int GetHashCode()
        {
            // Equal vertices give equal hashes, but any reordering of the same coordinates
            // collides, for example (1,2,3) and (3,2,1).
            return _x.GetHashCode() + _y.GetHashCode() + _z.GetHashCode();
        }

        /// <summary>
        /// Returns a string representation of coordinates.
        /// </summary>
        /// <returns>x,y,z</returns>
        public override string ToString()
        {
            // The numbers use the current culture, so a comma decimal separator makes the
            // comma-separated fields ambiguous.
            return String.Format("Vertex{0},{1},{2}", _x, _y, _z);
        }
    }
}
