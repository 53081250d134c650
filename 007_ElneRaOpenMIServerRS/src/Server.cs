/*
 * Program entry passes the Engine4 type and command-line arguments to
 * ServerBase4.MakeAndRunLocalIEngine.
 */
using OpenWeb.Sdk;


namespace ElneRa.OpenMI.ServerRS
{
    internal class Server : ServerBase4
    {
        private static void Main(string[] args)
        {
            ServerBase4.MakeAndRunLocalIEngine(typeof(Engine4), args);
        }
    }
}
