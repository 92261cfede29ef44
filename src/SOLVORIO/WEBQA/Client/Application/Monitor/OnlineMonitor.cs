namespace SOLVORIO.WEBQA.Client.Application.Monitor
{
    /// <summary>
    /// A monitor that is connected and bound to a handler.
    /// </summary>
    public class OnlineMonitor
    {
        public OnlineMonitor(Models.Monitor monitor)
        {
            Monitor = monitor;
        }

        public Models.Monitor Monitor { get; }
    }
}
