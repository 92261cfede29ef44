/*
 * A vision result is a list of patterns that starts empty, not null.
 */
using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckVision
{
    public class CheckVisionResult : QaCheckResultBase
    {
        public List<CheckPattern> CheckPatternResults { get; set; } = new List<CheckPattern>();
    }
}
