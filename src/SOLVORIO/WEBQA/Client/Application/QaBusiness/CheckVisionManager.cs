using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckVision;
using SOLVORIO.WEBQA.Client.Models.QaStandard;
using System;
using System.Threading;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// The visual check: the Vision window fills QaResult's pattern list and sets the verdict; the
    /// manager only prepares the monitor. QaResult exists from the start, as the window opens
    /// before the check runs.
    /// </summary>
    public class CheckVisionManager : CheckManagerBase<CheckVisionResult>
    {
        public CheckVisionManager(Models.Monitor monitor) : base(monitor)
        {
            QaResult = new QaResult<CheckVisionResult> { Monitor = monitor, ActionType = ActionType.CheckVision, Detail = new CheckVisionResult() };
        }

        /// <summary>
        /// Takes serial-port control of the monitor for the window's patterns; the window releases
        /// it when it closes.
        /// </summary>
        public override CheckVisionResult Check(Sensor sensor, QaErrorStandard standard, CancellationToken token, Action<CheckVisionResult, double> progress)
        {
            token.ThrowIfCancellationRequested();
            MonitorApi.SetSerialPortControl(true);
            return QaResult.Detail;
        }
    }
}
