/*
 * Takes the host's function list JSON, with property names that match the keys as sent. Each flag
 * is an int, so a key missing from the JSON leaves its field at 0.
 */
using Newtonsoft.Json;

namespace SOLVORIO.WEBQA.Client.Models
{
    /// <summary>
    /// The monitor's function list as the host reports it (JSON); 1 means present.
    /// </summary>
    public class MonitorFunciton
    {
        public int backLightStable { get; set; }
        public int envLightAutoAdapt { get; set; }
        public int envLightOffset { get; set; }
        public int xRayLight { get; set; }
        public int CGA { get; set; }
        public int focusLight { get; set; }
        public int bodySensor { get; set; }
        public int temprateSensor { get; set; }
        public int fan { get; set; }
        public int singleAndDoubleScreen { get; set; }
        public int keyBoradLight { get; set; }
        public int frontSensor { get; set; }
        public int insertPic { get; set; }
        public int smartTouch { get; set; }
        public int realTimeLut { get; set; }
        /// <summary>
        /// The key "3DLut" cannot be a C# identifier, so this attribute maps it to _3DLut.
        /// </summary>
        [JsonProperty("3DLut")]
        public int _3DLut { get; set; }
        public int SLE { get; set; }
    }
}
