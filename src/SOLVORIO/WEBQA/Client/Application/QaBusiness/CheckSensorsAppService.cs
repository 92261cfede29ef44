/*
 * Exposes the sensor check's results to its caller: the manager's current result, and the newest
 * stored result, which is only present after GetLastSensorsResults has asked the base to load it.
 */
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckSensors;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    public class CheckSensorsAppService : CheckAppServiceBase<CheckSensorsManager, CheckSensorsResults>
    {
        public CheckSensorsAppService(CheckSensorsManager manager, WEBQADAL coreService = null) : base(manager, ActionType.CheckSensors, coreService)
        {
        }

        public QaResult<CheckSensorsResults> CheckSensorsQaResultsModel => Manager.QaResult;

        /// <summary>
        /// Reads LastResult as it stands, so it is not refreshed until GetLastSensorsResults runs
        /// again.
        /// </summary>
        public QaResult<CheckSensorsResults> LastCheckSensorsQaResultsModel => LastResult;

        public void GetLastSensorsResults()
        {
            LoadLastResult();
        }
    }
}
