using SOLVORIO.WEBQA.Client.Infrastructure;

namespace SOLVORIO.WEBQA.Client.Application.Settings
{
    /// <summary>
    /// The sensor every check measures with. Selecting does not connect: a missing device shows at
    /// the first measurement.
    /// </summary>
    public static class SensorAppService
    {
        public static Sensor SelectedSensor { get; private set; }

        public static void SetDefaultSensor(SensorHelper.SensorType sensorType)
        {
            SelectedSensor = new Sensor(sensorType);
        }
    }
}
