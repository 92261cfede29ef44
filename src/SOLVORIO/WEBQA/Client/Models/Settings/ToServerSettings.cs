namespace SOLVORIO.WEBQA.Client.Models.Settings
{
    public class ToServerSettings
    {
        public int Id { get; set; }
        public string IPAddress { get; set; }
        public int Port { get; set; }
    }
}
