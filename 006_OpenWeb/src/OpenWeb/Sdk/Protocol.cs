namespace OpenWeb.Sdk
{
    /// <summary>
    /// Defines the network protocol used for communication across a network
    /// between this wrapper and the next (hosted model, or another wrapper)
    /// </summary>
    public enum Protocol : int
    {
        /// <summary>
        ///  HTTP using .Net Remoting
        /// </summary>
        HTTP = 0

        ,
        /// <summary>
        /// TCP/IP using .Net Remoting
        /// (Faster than HTTP - if in doubt use HTTP)
        /// </summary>
        TCP = 1

        ,
        /// <summary>
        /// Uses named pipes
        /// (Applies to models and wrappers on the same machine - Fastest means of communication)
        /// </summary>
        IPC = 2

    } // Protocol

}
