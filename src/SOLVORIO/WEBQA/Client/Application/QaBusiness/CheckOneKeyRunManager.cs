using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckOneKeyRun;
using SOLVORIO.WEBQA.Client.Models.QaStandard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// Runs the chosen checks (sensors, brightness, GSDF) through the monitor's own managers with
    /// this manager's sensor. The error standard is the brightness manager's unless one is set here.
    /// Each part of the result stays null until that check is done; Passed when every part passed.
    /// The GSDF part also becomes the GSDF manager's result, which QA.cs draws its chart from.
    /// A run with no check chosen throws.
    /// </summary>
    public class CheckOneKeyRunManager : CheckManagerBase<CheckOneKeyRunResult>
    {
        private readonly CheckBrightnessManager _brightness;
        private readonly CheckGsdfManager _gsdf;
        private readonly CheckSensorsManager _sensors;

        public CheckOneKeyRunManager(Models.Monitor monitor, CheckBrightnessManager brightness, CheckGsdfManager gsdf, CheckSensorsManager sensors)
            : base(monitor, brightness)
        {
            _brightness = brightness;
            _gsdf = gsdf;
            _sensors = sensors;
        }

        public CheckOneKeyRunSetting CheckOneKeyRunSetting { get; set; } = new CheckOneKeyRunSetting();

        public override CheckOneKeyRunResult Check(Sensor sensor, QaErrorStandard standard, CancellationToken token, Action<CheckOneKeyRunResult, double> progress)
        {
            var detail = new CheckOneKeyRunResult();
            var parts = new List<Action<Action<double>>>();
            if (CheckOneKeyRunSetting.IsCheckSensorsSelected)
            {
                parts.Add(report => detail.CheckSensorsResult = Done(_sensors.Check(sensor, standard, token, (d, rate) => report(rate))));
            }
            if (CheckOneKeyRunSetting.IsCheckBrightnessSelected)
            {
                parts.Add(report => detail.CheckBrightnessResult = Done(_brightness.Check(sensor, standard, token, (d, rate) => report(rate))));
            }
            if (CheckOneKeyRunSetting.IsCheckGsdfSelected)
            {
                parts.Add(report =>
                {
                    var gsdf = detail.CheckGsdfResult = Done(_gsdf.Check(sensor, standard, token, (d, rate) => report(rate)));
                    _gsdf.QaResult = new QaResult<CheckGsdfResult> { Detail = gsdf, DoActionTime = gsdf.DoActionTime, IsPassed = gsdf.Judgement == Passed, Monitor = Monitor, ActionType = Models.ActionType.CheckGsdf };
                });
            }
            if (parts.Count == 0)
            {
                throw new InvalidOperationException("No check is selected for the one-key run.");
            }
            for (int i = 0; i < parts.Count; i++)
            {
                int part = i;
                parts[i](rate => progress(detail, (part + rate / 100) * 100 / parts.Count));
                if (i + 1 < parts.Count)
                {
                    progress(detail, 100.0 * (i + 1) / parts.Count);
                }
            }
            var results = new QaCheckResultBase[] { detail.CheckSensorsResult, detail.CheckBrightnessResult, detail.CheckGsdfResult };
            detail.Judgement = Judge(results.Where(r => r != null).All(r => r.Judgement == Passed));
            return detail;
        }

        private static T Done<T>(T result) where T : QaCheckResultBase
        {
            result.DoActionTime = DateTime.Now;
            return result;
        }
    }
}
