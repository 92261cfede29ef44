/*
 * Exercises every QA check of a joined monitor end to end: running each check, its progress
 * reporting, saving records, finding them again through HistoryService and reloading the newest
 * results into a new handler. Join mirrors the program's startup path and is shared with
 * CalibrationTests. It puts the MonitorApi into the static MonitorApi.Connected slot, builds the
 * monitor model from it, picks the sensor, and hands the QA error standard and sensor helper to
 * the managers. Progress turns an event subscription into a list that grows as reports arrive.
 * Other tests cover failing verdicts, missing device functions, absent colorimeters, cancellation
 * and a partly selected one-key run.
 */
using Devices;
using SOLVORIO.WEBQA.Client.Application;
using SOLVORIO.WEBQA.Client.Application.History;
using SOLVORIO.WEBQA.Client.Application.Monitor;
using SOLVORIO.WEBQA.Client.Application.Settings;
using SOLVORIO.WEBQA.Client.Common;
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckBrightness;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckOneKeyRun;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;
using Xunit.Abstractions;
using Record = SOLVORIO.WEBQA.Client.Models.History.Record;

namespace DORVETOR.Tests
{
    [Collection("monitor")]
    public class CheckTests
    {
        private readonly ITestOutputHelper _output;
        /// <summary>
        /// Each test gets its own temporary store file, so history searches only see records from
        /// that test.
        /// </summary>
        private readonly WEBQADAL _store = new WEBQADAL(Path.GetTempFileName());

        public CheckTests(ITestOutputHelper output)
        {
            _output = output;
        }

        /// <summary>
        /// Joins a monitor as the program does: QA.InitMonitor builds the model around the SDK object,
        /// AppServiceProxy.Refresh selects the sensor, binds the monitor and pushes the settings.
        /// </summary>
        internal static MonitorHandler Join(WEBQADAL store, MonitorApi api, SensorHelper.SensorType sensor = SensorHelper.SensorType.Ca310)
        {
            // GetMoniorApiInstance returns this static value, as the null case near the end of
            // this file shows. This is also why the tests sharing it run in one collection.
            MonitorApi.Connected = api;
            var monitorApi = WebqaMonitorHelper.GetMoniorApiInstance();
            // The function flags are copied from api.Functions at the moment of joining. Tests
            // that need a function missing set it on the api before calling Join.
            var monitor = new SOLVORIO.WEBQA.Client.Models.Monitor
            {
                Name = monitorApi.DisplayName,
                DisplayName = monitorApi.DisplayName,
                Sn = monitorApi.SN,
                IsSolvorioMonitor = true,
                FunctionList = new MonitorFunctionFlags
                {
                    FrontSensorFunctionFlag = monitorApi.Functions["frontSensor"],
                    ThreeDLut = monitorApi.Functions["3DLut"],
                },
                MonitorHandler = new SOLVORIO.WEBQA.Client.Models.Monitors.MonitorHandler { ActionRule = ActionRule.Monitor, MonitorApi = monitorApi },
            };
            // SelectedSensor is read further down only after this call, so the requested sensor
            // type reaches every manager that is assigned one.
            SensorAppService.SetDefaultSensor(sensor);
            // Exactly one handler is expected for the one monitor passed in.
            var handler = new MonitorAppService(null, store).SetOnlienMonitors(monitor).Single();
            // Only the brightness, GSDF and uniformity managers get the QA error standard. The
            // sensors, colour-space and vision managers get neither the standard nor a sensor
            // helper here.
            var standard = new SettingsAppService(store).AllSettingsModel.QaStandardSettings.QaErrorStandard;
            handler.CheckBrightnessAppService.CheckBrightnessManager.QaErrorStandard = standard;
            handler.CheckGsdfAppService.CheckGsdfManager.QaErrorStandard = standard;
            handler.CheckUniformityAppService.CheckUniformityManager.QaErrorStandard = standard;
            handler.CheckBrightnessAppService.CheckBrightnessManager.SensorHelper = SensorAppService.SelectedSensor;
            handler.CheckGsdfAppService.CheckGsdfManager.SensorHelper = SensorAppService.SelectedSensor;
            handler.CheckUniformityAppService.CheckUniformityManager.SensorHelper = SensorAppService.SelectedSensor;
            handler.CalibrationAppService.CalibrationManager.SensorHelper = SensorAppService.SelectedSensor;
            handler.Calibration3DLutAppService.Calibration3DLutManager.SensorHelper = SensorAppService.SelectedSensor;
            handler.CheckOneKeyRunAppService.CheckOneKeyRunManager.SensorHelper = SensorAppService.SelectedSensor;
            return handler;
        }

        /// <summary>
        /// The handler adds each event argument in the order it is raised. The returned list is
        /// live, so callers read it after Execute has returned.
        /// </summary>
        internal static List<CheckProgress<T>> Progress<T>(Action<EventHandler<CheckProgress<T>>> subscribe)
        {
            var progress = new List<CheckProgress<T>>();
            subscribe((sender, e) => progress.Add(e));
            return progress;
        }

        [Fact]
        public void EveryCheckOnTheDefaultMonitorGivesItsVerdictAndARecordHistoryFinds()
        {
            var handler = Join(_store, new MonitorApi());
            var brightness = Progress<QaResult<CheckBrightnessResult>>(h => handler.CheckBrightnessAppService.CheckResultsChanged += h);
            var gsdf = Progress<QaResult<CheckGsdfResult>>(h => handler.CheckGsdfAppService.CheckResultsChanged += h);
            var uniformity = Progress<QaResult<CheckUniformityResult>>(h => handler.CheckUniformityAppService.CheckResultsChanged += h);
            var oneKeyRun = handler.CheckOneKeyRunAppService;
            // Only the sensors, brightness and GSDF parts are selected, and the verdict check
            // further down reads exactly those three.
            oneKeyRun.CheckOneKeyRunSetting = new CheckOneKeyRunSetting { IsCheckSensorsSelected = true, IsCheckBrightnessSelected = true, IsCheckGsdfSelected = true };

            // The one-key run first: its GSDF part is what QA.cs then draws.
            Assert.Equal(ActionStatus.Ok, oneKeyRun.Execute(CancellationToken.None));
            // Same requires the one-key run's GSDF detail to be the very object the GSDF service
            // holds, not a copy.
            Assert.Same(oneKeyRun.CheckOneKeyRunQaResultsModel.Detail.CheckGsdfResult, handler.CheckGsdfAppService.CheckGsdfQaResultModel.Detail);
            Assert.True(handler.CheckGsdfAppService.CheckGsdfQaResultModel.IsPassed);
            Assert.Equal(ActionStatus.Ok, handler.CheckBrightnessAppService.Execute(CancellationToken.None));
            Assert.Equal(ActionStatus.Ok, handler.CheckGsdfAppService.Execute(CancellationToken.None));
            Assert.Equal(ActionStatus.Ok, handler.CheckSensorsAppService.Execute(CancellationToken.None));
            Assert.Equal(ActionStatus.Ok, handler.CheckUniformityAppService.Execute(CancellationToken.None));
            Assert.Equal(ActionStatus.Ok, handler.CheckColorSpaceAppService.Execute(CancellationToken.None));
            // The Vision window's part: the verdict on the manager's result object.
            Assert.Equal(ActionStatus.Ok, handler.CheckVisionAppService.Execute(CancellationToken.None));
            // The vision check leaves the monitor under serial-port control.
            Assert.True(MonitorApi.Connected.IsSerialPortControlled);
            // The manager's QaResult and the service's model are the same object. Because of that,
            // setting the time and verdict below changes what SaveRecord stores.
            var vision = handler.CheckVisionAppService.CheckVisionManager.QaResult;
            Assert.Same(vision, handler.CheckVisionAppService.CheckVisionQaResultsModel);
            // No pattern was judged, so the verdict and times are set by hand to give the vision
            // record a "Passed" state.
            Assert.Empty(vision.Detail.CheckPatternResults);
            vision.DoActionTime = vision.Detail.DoActionTime = DateTime.Now;
            vision.Detail.Judgement = "Passed";

            // Lmax is stored as a string and is parsed with the invariant culture so that a
            // decimal point reads the same on any machine culture.
            double lmax = double.Parse(handler.CheckBrightnessAppService.CheckBrightnessQaResultModel.Detail.Lmax, CultureInfo.InvariantCulture);
            var gsdfResult = handler.CheckGsdfAppService.CheckGsdfQaResultModel.Detail;
            var uniformityResult = handler.CheckUniformityAppService.CheckUniformityQaResultsModel.Detail;
            var colorResult = handler.CheckColorSpaceAppService.CheckColorSpaceQaResultModel.Detail;
            var sensors = handler.CheckSensorsAppService.CheckSensorsQaResultsModel.Detail;
            _output.WriteLine($"Lmax {lmax} cd/m2, L(0) {gsdfResult.Luminance[0]:0.000}, max GSDF error {gsdfResult.GsdfErrorRate.Max():0.00} %, " +
                $"uniformity {uniformityResult.LumMaxErrorRateG204:0.00%}, max xy deviation {colorResult.Deviation.Max():0.0000}, " +
                string.Join(", ", new[] { sensors.CheckAmbientSensor, sensors.CheckBackLight, sensors.CheckBodySensor, sensors.CheckTemperature, sensors.CheckFrontSensor }.Select(s => $"{s.Name} {s.Value:0.##} {s.Unit}")));
            Assert.InRange(lmax, 590, 610);
            // The 17 levels equal i·255/16 rounded. For example, 9·255/16 = 143.44 gives 143, and
            // 8·255/16 = 127.5 gives 128.
            Assert.Equal(new[] { 0, 16, 32, 48, 64, 80, 96, 112, 128, 143, 159, 175, 191, 207, 223, 239, 255 }, gsdfResult.GrayLevel);
            // There are 16 indices, one for each interval between the 17 grey levels.
            Assert.Equal(16, gsdfResult.Jnd17Index.Length);
            Assert.InRange(gsdfResult.GsdfErrorRate.Max(), 0.001, 10);
            // The uniformity error is a fraction, not a percentage: 0.05 to 0.07 means 5 % to 7 %,
            // as the :0.00% format in the output line shows.
            Assert.InRange(uniformityResult.LumMaxErrorRateG204, 0.05, 0.07);
            Assert.Equal(new[] { "Centre", "TopLeft", "TopRight", "BottomLeft", "BottomRight" }, uniformityResult.Locations);
            Assert.InRange(colorResult.Deviation.Max(), 0, 0.01);
            Assert.NotNull(sensors.CheckFrontSensor);
            Assert.Equal(new[] { "Passed", "Passed", "Passed" }, new QaCheckResultBase[] { oneKeyRun.CheckOneKeyRunQaResultsModel.Detail.CheckBrightnessResult,
                oneKeyRun.CheckOneKeyRunQaResultsModel.Detail.CheckGsdfResult, oneKeyRun.CheckOneKeyRunQaResultsModel.Detail.CheckSensorsResult }.Select(r => r.Judgement));
            // For each check, the final report must be exactly 100 and every earlier one must stay
            // between 0 and 99.9.
            foreach (var progress in new IEnumerable<double>[] { brightness.Select(p => p.CompletionRates), gsdf.Select(p => p.CompletionRates), uniformity.Select(p => p.CompletionRates) })
            {
                Assert.Equal(100, progress.Last());
                Assert.All(progress.Take(progress.Count() - 1), rate => Assert.InRange(rate, 0, 99.9));
            }
            Assert.Equal("Passed", brightness.Last().CurrentStatus.Detail.Judgement);

            // The Record getter is wrapped in a lambda so that it is read only after Save has run
            // for that service.
            var services = new (Func<Status> Save, Func<Record> Record)[]
            {
                (handler.CheckBrightnessAppService.SaveRecord, () => handler.CheckBrightnessAppService.Record),
                (handler.CheckGsdfAppService.SaveRecord, () => handler.CheckGsdfAppService.Record),
                (handler.CheckSensorsAppService.SaveRecord, () => handler.CheckSensorsAppService.Record),
                (handler.CheckUniformityAppService.SaveRecord, () => handler.CheckUniformityAppService.Record),
                (handler.CheckColorSpaceAppService.SaveRecord, () => handler.CheckColorSpaceAppService.Record),
                (oneKeyRun.SaveRecord, () => oneKeyRun.Record),
                (handler.CheckVisionAppService.SaveRecord, () => handler.CheckVisionAppService.Record),
            };
            foreach (var service in services)
            {
                Assert.Equal(Status.Succeed, service.Save());
                Assert.Equal("Passed", service.Record().IsPassed);
                // The expected serial number is the default MonitorApi's, since this test joins an
                // unconfigured api.
                Assert.Equal("DV21M-000117", service.Record().Sn);
            }
            var history = new HistoryService(_store, Path.GetTempPath());
            history.Search();
            // The fresh store holds exactly the seven records saved above, one per action type,
            // compared in alphabetical order.
            Assert.Equal(new[] { "CheckBrightness", "CheckColorSpace", "CheckGsdf", "CheckOneKeyRun", "CheckSensors", "CheckUniformity", "CheckVision" },
                history.RecordsModels.Keys.Select(r => r.ActionType).OrderBy(a => a));

            // The overall view reloads the newest stored results.
            var reloaded = Join(_store, MonitorApi.Connected);
            reloaded.CheckGsdfAppService.GetLastCheckResults();
            reloaded.CheckSensorsAppService.GetLastSensorsResults();
            reloaded.CheckOneKeyRunAppService.GetLastCheckResults();
            // The error rates are compared element by element against the values measured before
            // saving.
            Assert.Equal(gsdfResult.GsdfErrorRate, reloaded.CheckGsdfAppService.LastCheckGsdfQaResultModel.Detail.GsdfErrorRate);
            Assert.Equal(sensors.CheckTemperature.Value, reloaded.CheckSensorsAppService.LastCheckSensorsQaResultsModel.Detail.CheckTemperature.Value);
            Assert.Equal("Passed", reloaded.CheckOneKeyRunAppService.LastCheckOneKeyRunQaResultsModel.Detail.CheckGsdfResult.Judgement);
        }

        [Fact]
        public void GsdfFailsWhenTheLutIsNotDicomAndSensorsFailOnAnAgedMonitor()
        {
            // White is set to 480 and ambient light to 120, and a linear LUT is written, so the
            // GSDF check fails and the ambient and backlight sensor checks fail too.
            var api = new MonitorApi { WhiteLuminance = 480, AmbientLight = 120 };
            api.SetSerialPortControl(true);
            api.WriteLut(Enumerable.Range(0, 256).Select(level => level / 255.0).ToArray());
            // The front sensor is removed before Join so the model's flag is 0, and the sensors
            // result then leaves CheckFrontSensor null.
            api.Functions["frontSensor"] = 0;
            var handler = Join(_store, api);

            handler.CheckGsdfAppService.Execute(CancellationToken.None);
            handler.CheckSensorsAppService.Execute(CancellationToken.None);

            var gsdf = handler.CheckGsdfAppService.CheckGsdfQaResultModel;
            _output.WriteLine($"gamma 2.2 LUT: max GSDF error {gsdf.Detail.GsdfErrorRate.Max():0.0} %");
            Assert.Equal("Failed", gsdf.Detail.Judgement);
            Assert.False(gsdf.IsPassed);
            Assert.True(gsdf.Detail.GsdfErrorRate.Max() > 10);
            var sensors = handler.CheckSensorsAppService.CheckSensorsQaResultsModel.Detail;
            Assert.Equal("Failed", sensors.Judgement);
            // The order is ambient, backlight, body, temperature: the first two fail and the other
            // two pass.
            Assert.Equal(new[] { "Failed", "Failed", "Passed", "Passed" },
                new[] { sensors.CheckAmbientSensor, sensors.CheckBackLight, sensors.CheckBodySensor, sensors.CheckTemperature }.Select(s => s.Judgement));
            Assert.Null(sensors.CheckFrontSensor);
        }

        [Fact]
        public void MissingFunctionsAndDarkBlackThrowTheTextsTheProxyMatches()
        {
            // A black luminance of 0.02 is below the 0.05 limit named in the error text.
            var dark = Join(_store, new MonitorApi { BlackLuminance = 0.02 });
            Assert.Contains("less than 0.05", Assert.ThrowsAny<Exception>(() => dark.CheckGsdfAppService.Execute(CancellationToken.None)).Message);

            // One api turns off DICOM, the 3D LUT and single-screen mode at once, so each check
            // can be shown to refuse with its own text.
            var api = new MonitorApi { HasDicomFunction = false, IsDoubleScreen = true };
            api.Functions["3DLut"] = 0;
            var handler = Join(_store, api);
            Assert.Equal("The Display Function DICOM is not exist on this monitor!", Assert.ThrowsAny<Exception>(() => handler.CheckGsdfAppService.Execute(CancellationToken.None)).Message);
            Assert.Equal("The Display Function DICOM is not exist on this monitor!", Assert.ThrowsAny<Exception>(() => handler.CheckBrightnessAppService.Execute(CancellationToken.None)).Message);
            Assert.Contains("3D Lut is not exist", Assert.ThrowsAny<Exception>(() => handler.CheckColorSpaceAppService.Execute(CancellationToken.None)).Message);
            Assert.Contains("single-screen mode", Assert.ThrowsAny<Exception>(() => handler.CheckUniformityAppService.Execute(CancellationToken.None)).Message);
            // A check that throws leaves no result model behind, and saving without one returns
            // Failed.
            Assert.Null(handler.CheckGsdfAppService.CheckGsdfQaResultModel);
            Assert.Equal(Status.Failed, handler.CheckGsdfAppService.SaveRecord());

            // Once no api is connected, the helper returns null and joining a null monitor gives
            // an empty handler list. The static MonitorHandlers stays non-null.
            MonitorApi.Connected = null;
            Assert.Null(WebqaMonitorHelper.GetMoniorApiInstance());
            Assert.Empty(new MonitorAppService(null, _store).SetOnlienMonitors(null));
            Assert.NotNull(AppServiceBase.MonitorHandlers);
        }

        [Fact]
        public void AbsentColorimetersThrowWhatTheProxyCatchesAndTheFrontSensorMeasures()
        {
            // The attach flags are static and shared with every other test in the collection, so
            // finally restores them even if an assertion fails.
            try
            {
                Ca310.IsProbeAttached = false;
                ColorMaster.IsAttached = false;
                var ca310 = Join(_store, new MonitorApi());
                // Throws, not ThrowsAny, requires exactly COMException, and the ColorMaster case
                // requires its own connect exception type.
                Assert.Throws<COMException>(() => ca310.CheckBrightnessAppService.Execute(CancellationToken.None));
                var colorMaster = Join(_store, new MonitorApi(), SensorHelper.SensorType.ColorMaster);
                Assert.Throws<ColorMasterConnectFailedException>(() => colorMaster.CheckUniformityAppService.Execute(CancellationToken.None));
            }
            finally
            {
                Ca310.IsProbeAttached = true;
                ColorMaster.IsAttached = true;
            }
            // The front sensor needs neither colorimeter, so brightness still passes on the device
            // defaults.
            var front = Join(_store, new MonitorApi(), SensorHelper.SensorType.FrontSensor);
            front.CheckBrightnessAppService.Execute(CancellationToken.None);
            Assert.Equal("Passed", front.CheckBrightnessAppService.CheckBrightnessQaResultModel.Detail.Judgement);
        }

        [Fact]
        public void CancellingStopsTheCheckAndTheOneKeyRunLeavesUnselectedPartsNull()
        {
            var handler = Join(_store, new MonitorApi());
            // A token that is already cancelled must raise exactly OperationCanceledException.
            Assert.Throws<OperationCanceledException>(() => handler.CheckGsdfAppService.Execute(new CancellationToken(true)));
            var gsdf = handler.CheckGsdfAppService;
            gsdf.CheckResultsChanged += (sender, e) => gsdf.Cancel();
            // Cancelling from the first result event uses ThrowsAny, so a derived cancellation
            // exception is also accepted.
            Assert.ThrowsAny<OperationCanceledException>(() => gsdf.Execute(CancellationToken.None));
            Assert.Null(gsdf.CheckGsdfQaResultModel);

            var oneKeyRun = handler.CheckOneKeyRunAppService;
            // Both handlers on CheckResultsChanged see every report. The second records the
            // sensors and brightness verdicts, where an empty side means that part has no result
            // yet.
            var progress = Progress<QaResult<CheckOneKeyRunResult>>(h => oneKeyRun.CheckResultsChanged += h);
            var parts = new List<string>();
            oneKeyRun.CheckResultsChanged += (sender, e) => parts.Add($"{e.CurrentStatus.Detail.CheckSensorsResult?.Judgement}/{e.CurrentStatus.Detail.CheckBrightnessResult?.Judgement}");
            oneKeyRun.CheckOneKeyRunSetting = new CheckOneKeyRunSetting { IsCheckSensorsSelected = true, IsCheckBrightnessSelected = true };
            oneKeyRun.Execute(CancellationToken.None);

            var result = oneKeyRun.CheckOneKeyRunQaResultsModel.Detail;
            Assert.Equal("Passed", result.Judgement);
            Assert.Null(result.CheckGsdfResult);
            Assert.Equal("Passed", result.CheckBrightnessResult.Judgement);
            // There are seven reports: five with no part finished, then sensors passed, then both
            // passed. Sensors complete before brightness.
            Assert.Equal(new[] { "/", "/", "/", "/", "/", "Passed/", "Passed/Passed" }, parts);
            Assert.Equal(100, progress.Last().CompletionRates);
            // With GSDF unselected, the one-key run leaves both its own GSDF part and the GSDF
            // service's model null.
            Assert.Null(handler.CheckGsdfAppService.CheckGsdfQaResultModel);

            oneKeyRun.CheckOneKeyRunSetting = new CheckOneKeyRunSetting();
            // A setting with no part selected is refused with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => oneKeyRun.Execute(CancellationToken.None));
        }
    }
}
