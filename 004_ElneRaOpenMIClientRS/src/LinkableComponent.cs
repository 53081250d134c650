/*
 * Subclasses the SDK linkable component and passes the base constructor this assembly's file path.
 */
using System.Reflection;

namespace ElneRa.OpenMI.ClientRS
{
    public class LinkableComponent:OpenWeb.Sdk.LinkableComponent
    {
        public LinkableComponent():base(Assembly.GetExecutingAssembly().Location)
        {

        }

       
    }
}
