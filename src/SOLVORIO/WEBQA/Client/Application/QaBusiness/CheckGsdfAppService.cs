/*
 * GSDF check service: exposes the manager, its latest finished result, the base's stored last
 * result and the call that loads it.
 */
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    public class CheckGsdfAppService : CheckAppServiceBase<CheckGsdfManager, CheckGsdfResult>
    {
        public CheckGsdfAppService(CheckGsdfManager manager, WEBQADAL coreService = null) : base(manager, ActionType.CheckGsdf, coreService)
        {
        }

        public CheckGsdfManager CheckGsdfManager => Manager;

        /// <summary>
        /// The one-key run also sets this when it includes the GSDF check, since both share one
        /// GSDF manager.
        /// </summary>
        public QaResult<CheckGsdfResult> CheckGsdfQaResultModel => Manager.QaResult;

        public QaResult<CheckGsdfResult> LastCheckGsdfQaResultModel => LastResult;

        public void GetLastCheckResults()
        {
            LoadLastResult();
        }
    }
}
