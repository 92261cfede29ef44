/*
 * This is the first websocket message. The server needs UserName and OrganizationName to be
 * non-blank, or it answers Login_Failed.
 */
namespace SOLVORIO.WEBQA.Client.Models.ToServer
{
    public class UserLoginDto
    {
        public string UserName { get; set; }
        public string OrganizationName { get; set; }
        public string MonitorName { get; set; }
        public string MonitorSn { get; set; }
        public int DaysDuringLastCheck { get; set; }
    }
}
