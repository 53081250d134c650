namespace OpenWeb.Sdk
{
    /// <summary>
    /// A curvilinear grid element set.
    /// </summary>
    public class ElementSetGridCurvilinear : ElementSetGrid
    {
        public ElementSetGridCurvilinear(string id) : base(id, new GridCurvilinear()) { }
    }
}
