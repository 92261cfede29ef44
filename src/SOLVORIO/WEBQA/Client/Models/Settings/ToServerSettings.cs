/*
 * An IP address string and a port number for the server.
 */
namespace SOLVORIO.WEBQA.Client.Models.Settings
{
    public class ToServerSettings
    {
        public string IPAddress { get; set; }
        public int Port { get; set; }
    }
}
