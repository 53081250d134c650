namespace OpenWeb.Sdk
{
    /// <summary>
	/// A regular grid is a 2D structure defined by an origin (x0,y0), a resolution 
	/// (dx,dy) and a size (number of elements along x and y).
	/// 
    /// The grid describes a raster as well as a set of planar points.
    /// </summary>
    public class GridRegular:Grid
    {
        /// <summary>
        /// Elements are numbered row by row, with N elements per row taken from the base grid.
        /// </summary>
        double _x0;                 //>Origin
        double _y0;                 //>Origin
        double _dx;                 //>Element resolution in x direction
        double _dy;                 //>Element resolution in y direction
        string _description="";     //>Description (appended to the summary description)

        public override void Initialise(IArg[] args)
        {
            base.Initialise(args);               //>Call base class first
            _x0 = Utilities.ParseDouble("OriginX",null,args);
            _y0 = Utilities.ParseDouble("OriginY",null,args);
            _dx = Utilities.ParseDouble("dX",null,args);
            _dy = Utilities.ParseDouble("dY",null,args);
        }


        public override string Description
        {
            get
            {
                // Any text set through the setter is appended after the deltas.
                return "Regular Grid "+N+"x"+M+", Origin: ("+_x0+","+_y0+"), Deltas: ("+_dx+","+_dy+") "+_description;
            }
            set { _description = value; }
        }

        ///<summary>
        ///Returns the x-coordinate of the element with the given index (index starts at 0)
        ///</summary>
        public override double GetX(int elementIndex)
        {
            // The column is the index modulo N. For example, with N=4 index 6 is column 2, so x =
            // x0 + 2*dx. If N is zero, this throws DivideByZeroException.
            int j   = elementIndex % N;
            return (_x0 + j * _dx);
        }

        ///<summary>
        ///Returns the y-coordinate of the element with the given index (index starts at 0)
        ///</summary>
        public override double GetY(int elementIndex)
        {
            // The row is the index divided by N. With N=4, index 6 is row 1, so y = y0 + dy.
            // Indices past N*M are not rejected and give points outside the grid.
            int i   = elementIndex / (N);
            double y = _y0 + i * _dy;
            return y;
        }


    }
}
