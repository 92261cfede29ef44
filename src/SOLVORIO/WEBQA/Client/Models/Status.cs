namespace SOLVORIO.WEBQA.Client.Models
{
    /// <summary>
    /// Result of a save or export. Success, Succeed and Successed are other spellings of Ok.
    /// </summary>
    public enum Status
    {
        Ok,
        Success = Ok,
        Succeed = Ok,
        Successed = Ok,
        Failed
    }
}
