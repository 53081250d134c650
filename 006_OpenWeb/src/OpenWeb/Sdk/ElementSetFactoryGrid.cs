/*
 * Declares the grid arguments with their default texts, turns key/value pairs into typed
 * arguments, and builds a regular or curvilinear element set whose grid is initialised from them.
 * Create reads "type" to pick the class, then hands the typed arguments to that set's grid. Each
 * pair takes its type from the declared argument of the same key, so a key that was never declared
 * is passed as a string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenMI.Standard;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Makes grid element sets from key/value arguments; the argument "type" names the grid,
    /// "OpenWeb.Sdk.ElementSetGridRegular" or "OpenWeb.Sdk.ElementSetGridCurvilinear".
    /// </summary>
    public class ElementSetFactoryGrid : IElementSetFactory
    {
        /// <summary>
        /// Keyed by argument name and filled once by the constructor. Arguments returns this same
        /// dictionary, so callers share it and can change it.
        /// </summary>
        private Dictionary<string, IArg> _arguments = new Dictionary<string, IArg>();

        public ElementSetFactoryGrid()
        {
            Add("type", "", "Grid element set type", ArgType.String);
            Add("N", "", "Number of elements in the fast direction", ArgType.Int);
            Add("M", "", "Number of elements in the slow direction", ArgType.Int);
            Add("OriginZ", "0", "Z of every element", ArgType.Double);
            Add("Packing", "FastN", "FastN, or else M varies fastest in the value array", ArgType.String);
            Add("InternalId", "", "Engine's own id for the grid", ArgType.String);
            Add("OriginX", "", "X of the first element (regular)", ArgType.Double);
            Add("OriginY", "", "Y of the first element (regular)", ArgType.Double);
            Add("dX", "", "Element spacing in x (regular)", ArgType.Double);
            Add("dY", "", "Element spacing in y (regular)", ArgType.Double);
            Add("VertexFile", "", "Binary file of N, M and the element coordinates (curvilinear)", ArgType.FileInfo);
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each name can be declared only once.
        /// </summary>
        private void Add(string key, string value, string description, ArgType type)
        {
            Utilities.Arg arg = new Utilities.Arg(key, description, type);
            arg.Value = value;
            _arguments.Add(key, arg);
        }

        public string Name { get { return "OpenWeb.Sdk.ElementSetFactoryGrid"; } }

        public Image Image { get { return null; } }

        public string Description { get { return "Regular and curvilinear grid element sets"; } }

        public string Company { get { return "OpenWeb"; } }

        public string Version { get { return VersionBuilds.AssemblyVersion; } }

        public Dictionary<string, IArg> Arguments
        {
            get { return _arguments; }
        }

        /// <summary>
        /// There is no editor; the arguments are given in the model file.
        /// </summary>
        public bool Edit(out ElementType element_type, out ISpatialReference iSpat, out int version, Dictionary<string, string> persistance)
        {
            // The out parameters must be assigned, so they get placeholder values. Returning false
            // tells the caller nothing was edited.
            element_type = ElementType.XYPoint;
            iSpat = null;
            version = 0;
            return false;
        }

        /// <summary>
        /// The arguments typed as Arguments declares them; empty values are left out so the grid
        /// takes its defaults.
        /// </summary>
        public IArg[] TypedArgs(IEnumerable<KeyValuePair<string, string>> persistance)
        {
            List<IArg> args = new List<IArg>();
            foreach (KeyValuePair<string, string> pair in persistance)
            {
                // Null and "" values are skipped. Only pairs present in persistance are passed, so
                // the default texts set in the constructor are not merged in here.
                if (pair.Value == null || pair.Value.Length == 0) continue;
                // For example, the pair "N" = "40" becomes an Int argument, while an undeclared
                // key such as "Colour" becomes a String one.
                ArgType type = _arguments.ContainsKey(pair.Key) ? _arguments[pair.Key].Type : ArgType.String;
                args.Add(new Utilities.Arg(pair.Key, pair.Value, type.ToString()));
            }
            return args.ToArray();
        }

        /// <summary>
        /// Null when the arguments name no grid type.
        /// </summary>
        public IElementSet Create(string id, Dictionary<string, string> persistance)
        {
            string type;
            // A missing "type" leaves type null, which matches neither name, so Create returns
            // null.
            persistance.TryGetValue("type", out type);
            ElementSetGrid elementSet;
            if (type == "OpenWeb.Sdk.ElementSetGridRegular")
                elementSet = new ElementSetGridRegular(id);
            else if (type == "OpenWeb.Sdk.ElementSetGridCurvilinear")
                elementSet = new ElementSetGridCurvilinear(id);
            else
                return null;
            // The grid is initialised only after the class is picked, because each subclass
            // supplies its own grid.
            elementSet.Grid.Initialise(TypedArgs(persistance));
            return elementSet;
        }
    }
}
