namespace OpenWeb.Sdk
{
    /// <summary>
    /// A regular grid element set.
    /// </summary>
    public class ElementSetGridRegular : ElementSetGrid
    {
        public ElementSetGridRegular(string id) : base(id, new GridRegular()) { }
    }
}
