namespace OpenWeb.Sdk
{
    /// <summary>
    /// Common type of every IEngineProxyN, so a connection can hand any of them on; EngineProxy
    /// casts it to the version it speaks.
    /// </summary>
    public interface IEngineProxyBase
    {
    }
}
