namespace SOLVORIO.WEBQA.Client.Models
{
    /// <summary>
    /// The monitor's basic information as the host reports it (JSON).
    /// </summary>
    public class BasicInfo
    {
        public string DisplayName { get; set; }
        public string SN { get; set; }
        public int ResolutionWidth { get; set; }
        public int ResolutionHeight { get; set; }
        public int MonitorWidth { get; set; }
        public int MonitorHeight { get; set; }
        public string platform { get; set; }
    }
}
