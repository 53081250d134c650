namespace OpenWeb.Sdk
{
    /// <summary>
    /// A rectangular grid of N by M coordinates, with helpers to handle the values held for it in an array
    /// </summary>
    public interface IGrid : ICoords
    {
        /// <summary>
        /// Where this grid's values sit inside the shared exchange array.
        /// </summary>
        ExchangeIndex ExchangeIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Grid dimensions; ElementCount is expected to be N times M.
        /// </summary>
        int N
        {
            get;
        }

        int M
        {
            get;
        }

        /// <summary>
        /// Coefficients used by ApplyLinearFunctionValues to fill the array as a function of time.
        /// </summary>
        void SetLinearCoefficients(double a, double b);

        void ApplyLinearFunctionValues(double time, ref double[] array);

        void ArrayInitialise(double value, ref double[] array);

        /// <summary>
        /// The array is passed by ref so an implementation may replace it.
        /// </summary>
        void ArraySetValue(int n, int m, double v, ref double[] array);

        double ArrayGetValue(int n, int m, ref double[] array);

        string ArrayToString(ref double[] array);
    }
}
