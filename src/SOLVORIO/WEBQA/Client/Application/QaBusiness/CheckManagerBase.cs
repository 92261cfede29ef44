using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaStandard;
using System;
using System.Threading;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// A manager that produces one kind of check result.
    /// </summary>
    public abstract class CheckManagerBase<TResult> : QaManagerBase where TResult : QaCheckResultBase
    {
        protected CheckManagerBase(Models.Monitor monitor, QaManagerBase settingsSource = null) : base(monitor, settingsSource)
        {
        }

        /// <summary>
        /// The last finished result, null before the first.
        /// </summary>
        public QaResult<TResult> QaResult { get; internal set; }

        /// <summary>
        /// Measures with the sensor and judges by the standard. Progress gets the result so far and
        /// a completion rate below 100; the returned result carries the judgement.
        /// </summary>
        public abstract TResult Check(Sensor sensor, QaErrorStandard standard, CancellationToken token, Action<TResult, double> progress);
    }
}
