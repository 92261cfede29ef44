using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckVision;
using System.Threading;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    public class CheckVisionAppService : CheckAppServiceBase<CheckVisionManager, CheckVisionResult>
    {
        public CheckVisionAppService(CheckVisionManager manager, WEBQADAL coreService = null) : base(manager, ActionType.CheckVision, coreService)
        {
        }

        public CheckVisionManager CheckVisionManager => Manager;

        /// <summary>
        /// The same object as CheckVisionManager.QaResult, which the Vision window fills.
        /// </summary>
        public QaResult<CheckVisionResult> CheckVisionQaResultsModel => Manager.QaResult;

        /// <summary>
        /// Prepares the monitor and keeps the window's result object; the verdict comes later from the window.
        /// </summary>
        public override ActionStatus Execute(CancellationToken token)
        {
            Manager.Check(null, null, Begin(token), null);
            return ActionStatus.Ok;
        }
    }
}
