/*
 * Colour-space check service: the base turns progress into events, and this class adds read access
 * to the manager's latest finished result.
 */
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    public class CheckColorSpaceAppService : CheckAppServiceBase<CheckColorSpaceManager, CheckColorSpaceResult>
    {
        public CheckColorSpaceAppService(CheckColorSpaceManager manager, WEBQADAL coreService = null) : base(manager, ActionType.CheckColorSpace, coreService)
        {
        }

        /// <summary>
        /// Null until the manager holds a finished result.
        /// </summary>
        public QaResult<CheckColorSpaceResult> CheckColorSpaceQaResultModel => Manager.QaResult;
    }
}
