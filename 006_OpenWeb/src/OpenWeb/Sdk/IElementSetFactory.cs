using System;
using System.Collections.Generic;
using OpenMI.Standard;
using OpenWeb.Sdk;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// A plug-in that builds element sets from a set of string arguments.
    /// </summary>
    public interface IElementSetFactory : IPlugIn
    {
        Dictionary<string, IArg> Arguments
        {
            get;
        }

        /// <summary>
        /// Expose an interface for creating/editing an ElementSet
        /// </summary>
        /// <param name="element_type">ElementType (confirms to one provided)</param>
        /// <param name="iSpat">ISpatialReference (confirms to one provided)</param>
        /// <param name="version">Version of the element set</param>
        /// <param name="persistance">A dictionary of arguments</param>
        /// <returns>true if the element set was successfully created or edited, false otherwise</returns>
        bool Edit(out ElementType element_type,
                  out ISpatialReference iSpat,
                  out int version,
                  Dictionary<string, string> persistance);

        /// <summary>
        /// Builds the element set from the persisted arguments that Edit produced.
        /// </summary>
        IElementSet Create(string id, Dictionary<string, string> persistance);
    }
}
