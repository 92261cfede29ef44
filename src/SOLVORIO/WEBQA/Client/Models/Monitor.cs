/*
 * One monitor, for storage and transfer. MonitorHandler holds the live SDK object and is ignored
 * by both JSON and LiteDB serialization, so a loaded Monitor has it null.
 */
using LiteDB;
using Newtonsoft.Json;

namespace SOLVORIO.WEBQA.Client.Models
{
    public class Monitor
    {
        public long? Id { get; set; }
        public string Name { get; set; }
        public string Sn { get; set; }
        public string DisplayName { get; set; }
        public bool IsSolvorioMonitor { get; set; }
        public string MaxResolution { get; set; }
        public string WxHx { get; set; }
        public string PlatForm { get; set; }
        public MonitorFunctionFlags FunctionList { get; set; }
        [JsonIgnore]
        [BsonIgnore]
        public Monitors.MonitorHandler MonitorHandler { get; set; }
    }
}
