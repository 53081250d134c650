/*
 * Declares read-only descriptive details for a plug-in: a name, an image, a description, a company
 * and a version string.
 */
using System;
using System.Drawing;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Descriptive information about a plug-in
    /// </summary>
    public interface IPlugIn
    {
        string Name
        {
            get;
        }

        Image Image
        {
            get;
        }

        string Description
        {
            get;
        }

        string Company
        {
            get;
        }

        string Version
        {
            get;
        }
    }
}
