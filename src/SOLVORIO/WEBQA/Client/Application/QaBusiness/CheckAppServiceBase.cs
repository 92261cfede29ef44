/*
 * Base for the check services: each progress report goes out as a CheckResultsChanged event. The
 * event carries the whole QA result and the completion rate, not just the detail.
 */
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using System;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// A check service: its progress is the whole QA result so far.
    /// </summary>
    public abstract class CheckAppServiceBase<TManager, TResult> : QaAppServiceBase<TManager, TResult>
        where TManager : CheckManagerBase<TResult>
        where TResult : QaCheckResultBase
    {
        protected CheckAppServiceBase(TManager manager, ActionType actionType, WEBQADAL coreService) : base(manager, actionType, coreService)
        {
        }

        public event EventHandler<CheckProgress<QaResult<TResult>>> CheckResultsChanged;

        protected override void Report(QaResult<TResult> result, double completionRates)
        {
            // With no subscriber, the null-conditional invoke makes the report a no-op.
            CheckResultsChanged?.Invoke(this, new CheckProgress<QaResult<TResult>> { CurrentStatus = result, CompletionRates = completionRates });
        }
    }
}
