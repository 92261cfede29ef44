/*
 * A socket message made of its MessageType and a text Content, matching the server's JSON.
 */
namespace SOLVORIO.WEBQA.Client.Models.ToServer
{
    public class RemoteControlDto
    {
        public MessageType MessageType { get; set; }
        public string Content { get; set; }
    }
}
