using System;
using OpenMI.Standard;

namespace OpenWeb.Sdk
{

    /// <summary>
    /// Grid element set base class. A single Z is used for all values in the grid
    /// </summary>
    /// <remarks>
    /// <para>Internal to the order of elementIndex is as follows (eg. n = N is number along first dimension
    /// , m = M is number along second dimension) 
    /// 0 = 0,0,z ; 1 = 1,0,z ; 2 = 0,1,z; 3 = 1,1,z ; ... n = 0,m; n+1 = 1,m; n+2 = 2, m; n+3 = 3,m</para>
    /// </remarks>
    public abstract class Grid : IGrid, ICoords
    {
        private double _z0;

        private double _linearCoeffA;
        private double _linearCoeffB;

        /// <summary>
        /// N is the count along the first dimension and M the count along the second. Both must be
        /// positive before any index method is used, because an N of zero makes GetElementID divide
        /// by zero.
        /// </summary>
        private int _n;
        protected int SetN
        { set { _n = value; } }
        private int _m;
        protected int SetM
        { set { _m = value; } }

        protected Grid()
        {
        }

        public abstract double GetX(int index);
        public abstract double GetY(int index);
        public abstract string Description { get; set; }


        private string _internalId;

        public string InternalId
        {
            get { return _internalId; }
        }

        /// <summary>
        /// Return hard coded z value
        /// </summary>
        /// <param name="elementIndex">the selected element index position</param>
        /// <returns>z value (usually 0)</returns>
        public double GetZ(int elementIndex)
        {
            // Every element shares one Z, so the index is ignored. Z is 0 when OriginZ is not
            // given.
            return _z0;
        }
        /// <summary>
        /// Returns the element id as x,y where x,y is the original integer setup 1..n and 1..m
        /// </summary>
        /// <param name="elementIndex">zero based(C#) index</param>
        /// <returns>elementID as a string</returns>
        public string GetElementID(int elementIndex)
        {
            // Element IDs always run n fastest, whatever the packing. Example: with N=3, index 7
            // gives m=2 and n=1, so the ID is "2,3".
            int m = elementIndex / _n;
            int n = elementIndex % _n;

            ///put in openmi index, i.e base 1 not base 0
            return String.Format("{0},{1}", n + 1, m + 1);
        }

        /// <summary>
        /// Returns the zero based element index from the string Element ID
        /// </summary>
        /// <param name="elementID">1 based(fortran) element ID string</param>
        /// <returns>element index 0 based</returns>
        public int GetElementIndex(string elementID)
        {
            ///remove the openmi index, i.e base 1 not base 0
            string[] Id = elementID.Split(new Char[] { ',' });
            // This is the inverse of GetElementID: "2,3" with N=3 gives 1+2*3=7. A non-numeric
            // part throws FormatException, and an ID without a comma throws
            // IndexOutOfRangeException.
            int n = Int32.Parse(Id[0]) - 1;
            int m = Int32.Parse(Id[1]) - 1;

            ///return Index
            return n + m*_n;

        }

        /// <summary>
        /// The number of Elements in the ElementSet
        /// </summary>
        public int ElementCount
        {
            get { return _n * _m; }
        }

        #region Helper


        /// <summary>
        /// This must be assigned before any Array* method is used. It gives the start and length of
        /// this grid's slice of a shared array.
        /// </summary>
        ExchangeIndex _runtimeStorage;
        public ExchangeIndex ExchangeIndex { 
            get { return _runtimeStorage;} 
            set { _runtimeStorage = value;} 
        }

        /// <summary>
        /// Reads grid size, origin Z, memory packing and internal id from the arguments
        /// </summary>
        /// <param name="args">component arguments</param>
        virtual public void Initialise(IArg[] args)
        {
            _n = Utilities.ParseInt("N", null, args);
            _m = Utilities.ParseInt("M", null, args);
            _z0 = Utilities.ParseDouble("OriginZ", 0.0, args);

            // Any Packing value other than exactly "FastN" selects storage with n as the slow
            // dimension. When Packing is absent, FastN is used.
            _fastN = (Utilities.ParseString("Packing", "FastN", args) == "FastN");
            _internalId = Utilities.ParseString("InternalId", "", args);

        }

        /// <summary>
        /// Sets every value of this grid's region of the array
        /// </summary>
        /// <param name="value">value to set</param>
        /// <param name="array">array to fill</param>
        public void ArrayInitialise(double value, ref double[] array)
        {

            // Only ValueCount entries starting at ArrayIndexStart are written, and the rest of the
            // array is left untouched.
            for (int i = _runtimeStorage.ArrayIndexStart; i < _runtimeStorage.ArrayIndexStart + _runtimeStorage.ValueCount; i++)
                array[i] = value;

        }

        private bool _fastN = true;

        private int ArrayIndex(int n, int m)
        {
            return _runtimeStorage.ArrayIndexStart + ArrayIndexOffset(n,m);
        }

        private int ArrayIndexOffset(int n, int m)
        {
            // Example with N=3 and M=4 at n=1, m=2: FastN gives 1+2*3=7, while the other packing
            // gives 1*4+2=6.
            if (!_fastN)
            {
                ///store as n is slow dimension, m is fast dimension
                return (n * _m) + m;
            }
            else
            {
                ///store packed n is the fast dimension m is the slow dimension
                return (n) + (m * _n);
            }
        }

        /// <summary>
        /// Set a value in the array(local to the component)
        /// </summary>
        /// <param name="n">first dimension N index</param>
        /// <param name="m">second dimension M index</param>
        /// <param name="v">value to set index</param>
        public void ArraySetValue(int n, int m, double v, ref double[] array)
        {
            if (n >= _n || n < 0)
                throw new IndexOutOfRangeException("ArraySetValue(i, j, v) i = " + n);
            if (m >= _m || m < 0)
                throw new IndexOutOfRangeException("ArraySetValue(i, j, v) j = " + m);

            array[ArrayIndex(n, m)] = v;
        }

        /// <summary>
        /// Return a value from the array(local to the component)
        /// </summary>
        /// <param name="n">Dimension 1 index</param>
        /// <param name="m">Dimension 2 index</param>
        /// <returns>value</returns>
        public double ArrayGetValue(int n, int m, ref double[] array)
        {
            if (n >= _n || n < 0)
                throw new IndexOutOfRangeException("ArrayGetValue(i, j, v) i = " + n);
            if (m >= _m || m < 0)
                throw new IndexOutOfRangeException("ArrayGetValue(i, j, v) j = " + m);

            return array[ArrayIndex(n, m)];
        }

        public int N
        {
            get { return _n; }
        }

        public int M
        {
            get { return _m; }
        }

        public string ArrayToString(ref double[] array)
        {
            return Utilities.FormatAsMatrix("Grid values: " + _internalId, array, ",12:g8", N);
        }

        /// <summary>
        /// For development tests set the coefficients of a known linear function
        /// </summary>
        /// <param name="a">Linear Function Coeff a</param>
        /// <param name="b">Linear Function Coeff b</param>
        public void SetLinearCoefficients(double a, double b)
        {
            _linearCoeffA = a;
            _linearCoeffB = b;

        }

        private double DistanceFromOrigin(int i)
        {
            // This is the distance in the x,y plane from element 0, and Z is ignored.
            double x = GetX(i) - GetX(0);
            double y = GetY(i) - GetY(0);

            return Math.Sqrt(x * x + y * y);

        }

        public void ApplyLinearFunctionValues(double time, ref double[] array)
        {
            // The last element serves as the reference distance. If it lies on element 0, the
            // scaled values become NaN or infinite.
            double max_distance = DistanceFromOrigin(_n * _m - 1);
            // Example: a=2, b=1 at time 3 gives 7, so an element at half the reference distance
            // gets 3.5 and element 0 gets 0.
            double value = (_linearCoeffA * time) + _linearCoeffB;

            for (int m = 0; m < _m ; m++)
                for (int n = 0; n < _n; n++)
                    ArraySetValue(n, m, value * DistanceFromOrigin(n + m * _n) / max_distance,ref array);

        }

        #endregion
    }
}
