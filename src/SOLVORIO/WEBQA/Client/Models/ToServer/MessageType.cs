/*
 * Message, Execute and Error are 0, 1 and 2, the numbers the server sends.
 */
namespace SOLVORIO.WEBQA.Client.Models.ToServer
{
    public enum MessageType
    {
        Message,
        Execute,
        Error
    }
}
