/*
 * Brightness check service: exposes the manager, its latest finished QA result, the base's stored
 * last result and the call that loads it.
 */
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckBrightness;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    public class CheckBrightnessAppService : CheckAppServiceBase<CheckBrightnessManager, CheckBrightnessResult>
    {
        public CheckBrightnessAppService(CheckBrightnessManager manager, WEBQADAL coreService = null) : base(manager, ActionType.CheckBrightness, coreService)
        {
        }

        public CheckBrightnessManager CheckBrightnessManager => Manager;

        public QaResult<CheckBrightnessResult> CheckBrightnessQaResultModel => Manager.QaResult;

        /// <summary>
        /// Reads the base's LastResult, which GetLastCheckResults below asks the base to load.
        /// </summary>
        public QaResult<CheckBrightnessResult> LastCheckBrightnessQaResultModel => LastResult;

        public void GetLastCheckResults()
        {
            LoadLastResult();
        }
    }
}
