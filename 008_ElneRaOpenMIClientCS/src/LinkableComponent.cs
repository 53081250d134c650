using OpenWeb.Sdk;


namespace ElneRa.OpenMI.ClientCS
{
    /// <summary>
    /// LinkableComponent is base class for all Open MI Compliant Models.
    /// </summary>
    public class LinkableComponent : OpenWeb.Sdk.LinkableComponent
    {

        /// <summary>
        /// Class Constructor.
        /// </summary>
        public LinkableComponent()
            : base(System.Reflection.Assembly.GetExecutingAssembly().Location)
        {
        }


    }
}
