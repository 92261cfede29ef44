/*
 * Type of Monitor.FunctionList, so it is saved with the monitor in JSON and LiteDB. Every flag is
 * an int that stays 0 until set. It has no JSON name mapping, so keys named as in MonitorFunciton
 * do not fill these properties.
 */
namespace SOLVORIO.WEBQA.Client.Models
{
    /// <summary>
    /// The monitor's functions; 1 means the function is present.
    /// </summary>
    public class MonitorFunctionFlags
    {
        public int BackLightStableFunctionFlag { get; set; }
        public int EnvLightAutoAdaptFunctionFlag { get; set; }
        public int EnvLightOffset { get; set; }
        public int ReadPictureLight { get; set; }
        public int CGAfunction { get; set; }
        public int FocusLightFunction { get; set; }
        public int BodySensorFunctionFlag { get; set; }
        public int TemprateSensorFunctionFlag { get; set; }
        public int Fan { get; set; }
        public int SingleAndDoubleScreen { get; set; }
        public int KeyLight { get; set; }
        public int FrontSensorFunctionFlag { get; set; }
        public int InsertPic { get; set; }
        public int SmartTouch { get; set; }
        public int RealTimeLut { get; set; }
        /// <summary>
        /// Spelled out because an identifier cannot start with a digit.
        /// </summary>
        public int ThreeDLut { get; set; }
        public int SLE { get; set; }
    }
}
