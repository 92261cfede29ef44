/*
 * Outcome of an action; default(ActionStatus) is Ok, because Ok is zero.
 */
namespace SOLVORIO.WEBQA.Client.Models
{
    public enum ActionStatus
    {
        Ok,
        Failed,
        Canceled
    }
}
