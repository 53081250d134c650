using System;
using System.IO;


namespace OpenWeb.Sdk
{
    /// <summary>
    /// Curvilinear Grid element set. The coordinates are read from a binary vertex file and a single Z is used for all values in the grid
    /// </summary>
    /// <remarks>
    /// 
    /// Internal to the order of elementIndex is as follows (eg. n = N is number along first dimension
    ///  , m = M is number along second dimension) 
    /// 
    /// 0 = 0,0,z ; 1 = 1,0,z ; 2 = 0,1,z; 3 = 1,1,z ; 
    /// ... n = 0,m; n+1 = 1,m; n+2 = 2, m; n+3 = 3,m
    /// 
    /// </remarks>
    public class GridCurvilinear : Grid
    {
        /// <summary>
        /// These stay null until the first GetX or GetY call loads them from the vertex file.
        /// </summary>
        private Array _coordsX;
        private Array _coordsY;

        private string _description = "";

        /// <summary>
        /// The filename for the Vertex File.
        /// </summary>
        private FileInfo _vertexFile;


        /// <summary>
        /// Gets the N & M values from the vertex file header
        /// </summary>
        /// <param name="N">Value of N</param>
        /// <param name="M">Value of M</param>
        private void GeometryFileGridSize(out int N, out int M)
        {

            // The header is two Int32 values, N then M, read little-endian by BinaryReader. Only
            // the header is read here.
            using (FileStream vertexFile = File.OpenRead(_vertexFile.FullName))
            {
                using (BinaryReader binReader = new BinaryReader(vertexFile))
                {
                    N = binReader.ReadInt32();
                    M = binReader.ReadInt32();
                }///using

            }///using

        }


        /// <summary>
        /// When the grid geometry is required for rendering or model access
        /// </summary>
        private void GeometryCachesRequired()
        {

            using (FileStream vertexFile = File.OpenRead(_vertexFile.FullName))
            {
                using (BinaryReader binReader = new BinaryReader(vertexFile))
                {

                    // The file is reread in full, and its header must still match the N and M
                    // taken at Initialise, so a file changed since then is rejected.
                    int nTest = binReader.ReadInt32();
                    int mTest = binReader.ReadInt32();

                    if (nTest != N)
                        throw new InvalidDataException(String.Format("VertexFile N value inconsistancy {0} != {1}", nTest, N));

                    if (mTest != M)
                        throw new InvalidDataException(String.Format("VertexFile M value inconsistancy {0} != {1}", mTest, M));

                    int size = N * M;
                    _coordsX = Array.CreateInstance(typeof(double), size);
                    _coordsY = Array.CreateInstance(typeof(double), size);
                   
                    // Each element stores an x double followed by a y double, in element-index
                    // order. A file that is too short throws EndOfStreamException.
                    for (int i = 0; i < size; i++)
                    {
                        _coordsX.SetValue(binReader.ReadDouble(), i);
                        _coordsY.SetValue(binReader.ReadDouble(), i);
                    }

                }///using

            }///using
            

        }

        public override void Initialise(IArg[] args)
        {

            // The base call parses N and M from the arguments, but the vertex file header then
            // replaces them.
            base.Initialise(args);

            _vertexFile = Utilities.ParseFileInfo("VertexFile", args);
            
            if (_vertexFile == null || !_vertexFile.Exists) 
                throw new InvalidDataException("VertexFile does not exist " + (_vertexFile == null ? "" : _vertexFile.FullName));

            int n, m;
            GeometryFileGridSize(out n, out m);

            this.SetN = n;
            this.SetM = m;

        }


        public override string Description
        {
            get { return String.Format("Curvilinear Grid {0}x{1} ", N, M) + _description; }
            set { _description = value; }
        }


        public override Double GetX(int index)
        {
            // Both coordinate arrays are filled by the same call, so testing one of them is
            // enough.
            if (_coordsX == null) 
                GeometryCachesRequired();
            return (Double)_coordsX.GetValue(index);
        }

        public override Double GetY(int index)
        {
            if (_coordsY == null) 
                GeometryCachesRequired();
            return (Double)_coordsY.GetValue(index);
        }

    }
}
