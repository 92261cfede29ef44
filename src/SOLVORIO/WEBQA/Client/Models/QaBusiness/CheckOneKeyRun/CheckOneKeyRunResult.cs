using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckBrightness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckSensors;

namespace SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckOneKeyRun
{
    /// <summary>
    /// One-key run; each part stays null until it is done.
    /// </summary>
    public class CheckOneKeyRunResult : QaCheckResultBase
    {
        public CheckBrightnessResult CheckBrightnessResult { get; set; }
        public CheckGsdfResult CheckGsdfResult { get; set; }
        public CheckSensorsResults CheckSensorsResult { get; set; }
    }
}
