namespace SOLVORIO.WEBQA.Client.Models
{
    /// <summary>
    /// The checks a schedule can start, with the names and values of ActionType.
    /// </summary>
    public enum ScheduleType
    {
        CheckBrightness = 1,
        CheckGsdf = 2,
        CheckSensors = 3,
        CheckOneKeyRun = 10
    }
}
