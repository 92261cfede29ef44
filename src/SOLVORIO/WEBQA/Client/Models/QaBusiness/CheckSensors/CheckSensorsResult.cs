/*
 * One sensor reading: a name, a numeric value with its unit, and a judgement string.
 */
namespace SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckSensors
{
    public class CheckSensorsResult
    {
        public string Name { get; set; }
        public double Value { get; set; }
        public string Unit { get; set; }
        public string Judgement { get; set; }
    }
}
