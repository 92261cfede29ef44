/*
 * Three selection flags, one for each part of CheckOneKeyRunResult: sensors, brightness and GSDF.
 */
namespace SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckOneKeyRun
{
    public class CheckOneKeyRunSetting
    {
        public bool IsCheckSensorsSelected { get; set; }
        public bool IsCheckBrightnessSelected { get; set; }
        public bool IsCheckGsdfSelected { get; set; }
    }
}
