/*
 * One-value enum that types MonitorHandler's ActionRule property.
 */
namespace SOLVORIO.WEBQA.Client.Models
{
    public enum ActionRule
    {
        Monitor
    }
}
