namespace SOLVORIO.WEBQA.Client.Infrastructure
{
    /// <summary>
    /// Names the light sensors a check can measure with; the settings store them by these names.
    /// </summary>
    public static class SensorHelper
    {
        public enum SensorType
        {
            Ca310,
            ColorMaster,
            FrontSensor,
        }
    }
}
