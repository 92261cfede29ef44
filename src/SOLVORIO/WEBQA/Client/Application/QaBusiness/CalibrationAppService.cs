using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using System;
using System.Threading;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// Runs the DICOM calibration and reports its progress as text. It keeps no record.
    /// </summary>
    public class CalibrationAppService
    {
        private CancellationTokenSource _source;

        public CalibrationAppService(CalibrationManager manager)
        {
            CalibrationManager = manager;
        }

        public CalibrationManager CalibrationManager { get; }

        public event EventHandler<CheckProgress<string>> CheckProgressChanged;

        /// <summary>
        /// Returns Ok once the LUT is written.
        /// </summary>
        public ActionStatus Execute(CancellationToken token)
        {
            _source = CancellationTokenSource.CreateLinkedTokenSource(token);
            CalibrationManager.Calibrate(CalibrationManager.SensorHelper, _source.Token, (text, rate) =>
                CheckProgressChanged?.Invoke(this, new CheckProgress<string> { CurrentStatus = text, CompletionRates = rate }));
            return ActionStatus.Ok;
        }

        public void Cancel()
        {
            _source?.Cancel();
        }
    }
}
