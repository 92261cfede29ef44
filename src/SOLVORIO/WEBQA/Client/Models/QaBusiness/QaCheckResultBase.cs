using System;

namespace SOLVORIO.WEBQA.Client.Models.QaBusiness
{
    /// <summary>
    /// Base of every check result. Judgement is "Passed" or "Failed", null before a verdict.
    /// </summary>
    public class QaCheckResultBase
    {
        public string Judgement { get; set; }
        public DateTime DoActionTime { get; set; }
    }
}
