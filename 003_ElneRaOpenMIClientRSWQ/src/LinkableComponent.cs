/*
 * Subclasses the SDK's linkable component, giving its base constructor this assembly's file path.
 */
using System.Reflection;
using System.Windows.Forms;
using OpenWeb.Sdk;

namespace ElneRa.OpenMI.ClientRSWQ
{
    public class LinkableComponent : OpenWeb.Sdk.LinkableComponent
    {
        /// <summary>
        /// The path is this DLL's own load location, not the host program's.
        /// </summary>
        public LinkableComponent()
            : base(Assembly.GetExecutingAssembly().Location)
        {
        }
    }
}
