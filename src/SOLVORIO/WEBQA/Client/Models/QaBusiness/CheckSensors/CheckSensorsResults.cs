/*
 * Gathers five CheckSensorsResult readings under one Judgement and time from QaCheckResultBase.
 * CheckOneKeyRunResult holds one of these objects.
 */
namespace SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckSensors
{
    public class CheckSensorsResults : QaCheckResultBase
    {
        public CheckSensorsResult CheckAmbientSensor { get; set; }
        public CheckSensorsResult CheckBackLight { get; set; }
        public CheckSensorsResult CheckBodySensor { get; set; }
        public CheckSensorsResult CheckFrontSensor { get; set; }
        public CheckSensorsResult CheckTemperature { get; set; }
    }
}
