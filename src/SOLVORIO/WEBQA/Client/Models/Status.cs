namespace SOLVORIO.WEBQA.Client.Models
{
    /// <summary>
    /// Result of a save or export.
    /// </summary>
    public enum Status
    {
        Succeed,
        Failed
    }
}
