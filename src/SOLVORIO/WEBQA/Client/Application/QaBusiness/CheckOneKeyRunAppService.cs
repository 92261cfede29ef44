/*
 * One-key run service: exposes the manager, the choice of checks for the next run, the latest
 * finished and stored last results, and the call that loads the last one.
 */
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckOneKeyRun;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    public class CheckOneKeyRunAppService : CheckAppServiceBase<CheckOneKeyRunManager, CheckOneKeyRunResult>
    {
        public CheckOneKeyRunAppService(CheckOneKeyRunManager manager, WEBQADAL coreService = null) : base(manager, ActionType.CheckOneKeyRun, coreService)
        {
        }

        public CheckOneKeyRunManager CheckOneKeyRunManager => Manager;

        /// <summary>
        /// The checks the next run includes.
        /// </summary>
        public CheckOneKeyRunSetting CheckOneKeyRunSetting
        {
            // Forwards to the manager, so the choice is read there when the next Check runs.
            get => Manager.CheckOneKeyRunSetting;
            // Replacing the setting here replaces the manager's object; the manager throws when a
            // run starts with no check selected.
            set => Manager.CheckOneKeyRunSetting = value;
        }

        public QaResult<CheckOneKeyRunResult> CheckOneKeyRunQaResultsModel => Manager.QaResult;

        public QaResult<CheckOneKeyRunResult> LastCheckOneKeyRunQaResultsModel => LastResult;

        public void GetLastCheckResults()
        {
            LoadLastResult();
        }
    }
}
