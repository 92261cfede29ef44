using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using System;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// Runs the 3D LUT calibration; its progress is the colour-space result so far and ends with
    /// exactly one report at 100 carrying the verified judgement.
    /// </summary>
    public class Calibration3DLutAppService : QaAppServiceBase<Calibration3DLutManager, CheckColorSpaceResult>
    {
        public Calibration3DLutAppService(Calibration3DLutManager manager, WEBQADAL coreService = null) : base(manager, ActionType.Calibration3DLut, coreService)
        {
        }

        public Calibration3DLutManager Calibration3DLutManager => Manager;

        public event EventHandler<CheckProgress<CheckColorSpaceResult>> CheckProgressChanged;

        protected override void Report(QaResult<CheckColorSpaceResult> result, double completionRates)
        {
            CheckProgressChanged?.Invoke(this, new CheckProgress<CheckColorSpaceResult> { CurrentStatus = result.Detail, CompletionRates = completionRates });
        }
    }
}
