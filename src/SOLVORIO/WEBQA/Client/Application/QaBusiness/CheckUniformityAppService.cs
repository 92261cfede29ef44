/*
 * Exposes the uniformity manager and its current result to the caller. The check is run and its
 * action type is set through the base service.
 */
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    public class CheckUniformityAppService : CheckAppServiceBase<CheckUniformityManager, CheckUniformityResult>
    {
        public CheckUniformityAppService(CheckUniformityManager manager, WEBQADAL coreService = null) : base(manager, ActionType.CheckUniformity, coreService)
        {
        }

        public CheckUniformityManager CheckUniformityManager => Manager;

        public QaResult<CheckUniformityResult> CheckUniformityQaResultsModel => Manager.QaResult;
    }
}
