namespace SOLVORIO.WEBQA.Client.Models
{
    /// <summary>
    /// The checks and calibrations. The name is stored in records and report file names, so it has no aliases.
    /// </summary>
    public enum ActionType
    {
        None = 0,
        CheckBrightness = 1,
        CheckGsdf = 2,
        CheckSensors = 3,
        CheckUniformity = 4,
        CheckVision = 5,
        CalibrationDicom = 6,
        Calibration3DLut = 7,
        CheckColorSpace = 8,
        CheckOneKeyRun = 10
    }
}
