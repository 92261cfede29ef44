using SOLVORIO.WEBQA.Client.Common;
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.History;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using System;
using System.Linq;
using System.Threading;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// Runs a manager's check for one monitor, reports its progress, keeps the result in the
    /// manager and stores it as a history record.
    /// </summary>
    public abstract class QaAppServiceBase<TManager, TResult>
        where TManager : CheckManagerBase<TResult>
        where TResult : QaCheckResultBase
    {
        private readonly WEBQADAL _store;
        private readonly ActionType _actionType;
        private CancellationTokenSource _source;

        protected QaAppServiceBase(TManager manager, ActionType actionType, WEBQADAL coreService)
        {
            Manager = manager;
            _actionType = actionType;
            _store = coreService ?? LoaclDbHepler.WEBQADAL;
        }

        public Record Record { get; private set; }

        protected TManager Manager { get; }

        protected QaResult<TResult> LastResult { get; private set; }

        /// <summary>
        /// Returns Ok once the result has its judgement, Passed or Failed. Throws
        /// OperationCanceledException when the token or Cancel stops it.
        /// </summary>
        public virtual ActionStatus Execute(CancellationToken token)
        {
            var result = new QaResult<TResult> { Monitor = Manager.Monitor, ActionType = _actionType };
            result.Detail = Manager.Check(Manager.SensorHelper, Manager.QaErrorStandard, Begin(token), (detail, rate) =>
            {
                result.Detail = detail;
                Report(result, rate);
            });
            result.DoActionTime = result.Detail.DoActionTime = DateTime.Now;
            result.IsPassed = result.Detail.Judgement == QaManagerBase.Passed;
            Manager.QaResult = result;
            Report(result, 100);
            return ActionStatus.Ok;
        }

        public void Cancel()
        {
            _source?.Cancel();
        }

        /// <summary>
        /// Stores the last result as a record, shaped as the single view builds one.
        /// </summary>
        public Status SaveRecord()
        {
            var result = Manager.QaResult;
            if (result?.Detail?.Judgement == null)
            {
                return Status.Failed;
            }
            Record = new Record
            {
                Name = result.Monitor.Name,
                DisplayName = result.Monitor.DisplayName,
                IsPassed = result.Detail.Judgement,
                DoAcitonTime = result.DoActionTime,
                ActionType = result.ActionType.ToString(),
                Sn = result.Monitor.Sn,
                Detail = JsonHelper.SerializeObject(result.Detail),
            };
            _store.AddRecord(Record);
            return Status.Succeed;
        }

        protected CancellationToken Begin(CancellationToken token)
        {
            _source = CancellationTokenSource.CreateLinkedTokenSource(token);
            return _source.Token;
        }

        /// <summary>
        /// Loads the newest stored result of this check for this monitor into LastResult.
        /// </summary>
        protected void LoadLastResult()
        {
            var record = _store.GetRecords()
                .Where(r => r.ActionType == _actionType.ToString() && r.Sn == Manager.Monitor.Sn)
                .OrderBy(r => r.DoAcitonTime)
                .LastOrDefault();
            LastResult = record == null ? null : new QaResult<TResult>
            {
                Detail = JsonHelper.DeserializeJsonToObject<TResult>(record.Detail),
                DoActionTime = record.DoAcitonTime,
                IsPassed = record.IsPassed == QaManagerBase.Passed,
                Monitor = Manager.Monitor,
                ActionType = _actionType,
            };
        }

        protected abstract void Report(QaResult<TResult> result, double completionRates);
    }
}
