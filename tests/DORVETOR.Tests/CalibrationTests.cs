/*
 * Runs the calibration services of a joined monitor and judges their effect with the matching QA
 * checks. Each test configures a MonitorApi, joins it through CheckTests.Join with a per-test
 * WEBQADAL file, runs a check for a baseline, calibrates, runs the check again and compares the
 * two results. Progress events are collected by CheckTests.Progress, which subscribes before
 * Execute, so the lists hold every report in order. The shared "monitor" collection keeps these
 * tests serial with CheckTests, because Join sets the static MonitorApi.Connected and the default
 * sensor.
 */
using Devices;
using SOLVORIO.WEBQA.Client.Application.History;
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using Xunit.Abstractions;

namespace DORVETOR.Tests
{
    [Collection("monitor")]
    public class CalibrationTests
    {
        private readonly ITestOutputHelper _output;
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test writes to its own fresh
        /// temporary database file.
        /// </summary>
        private readonly WEBQADAL _store = new WEBQADAL(Path.GetTempFileName());

        public CalibrationTests(ITestOutputHelper output)
        {
            _output = output;
        }

        [Fact]
        public void DicomCalibrationPutsAGammaMonitorOnTheGsdf()
        {
            var api = new MonitorApi { BlackLuminance = 0.4, WhiteLuminance = 450, Gamma = 2.4 };
            // The LUT is written under serial-port control, which is released again afterwards.
            // The ramp level/255 maps grey 0 to 0.0 and 255 to 1.0, a linear table, so the check
            // measures the panel's own 2.4 gamma instead of a DICOM curve.
            api.SetSerialPortControl(true);
            api.WriteLut(Enumerable.Range(0, 256).Select(level => level / 255.0).ToArray());
            api.SetSerialPortControl(false);
            var handler = CheckTests.Join(_store, api);
            handler.CheckGsdfAppService.Execute(CancellationToken.None);
            // The baseline is taken before calibrating; the test later requires it to be above 10
            // % to show that calibration made a real change.
            double before = handler.CheckGsdfAppService.CheckGsdfQaResultModel.Detail.GsdfErrorRate.Max();
            // The subscription is made before Execute so that no progress report is missed.
            var progress = CheckTests.Progress<string>(h => handler.CalibrationAppService.CheckProgressChanged += h);

            Assert.Equal(ActionStatus.Ok, handler.CalibrationAppService.Execute(CancellationToken.None));
            handler.CheckGsdfAppService.Execute(CancellationToken.None);

            var after = handler.CheckGsdfAppService.CheckGsdfQaResultModel.Detail;
            _output.WriteLine($"max GSDF error {before:0.0} % before, {after.GsdfErrorRate.Max():0.00} % after; {progress.Last().CurrentStatus}");
            Assert.True(before > 10);
            Assert.Equal("Passed", after.Judgement);
            // The brightest measured step must land within 10 cd/m2 below the configured
            // WhiteLuminance of 450.
            Assert.InRange(after.Luminance.Last(), 440, 450);
            Assert.Equal(100, progress.Last().CompletionRates);
            // Index 128 is the 129th report. Matching it to grey level 128 assumes exactly one
            // report per grey level, starting at level 0, with no report before it.
            Assert.Contains("Measuring grey level 128/255", progress[128].CurrentStatus);
            // Calibration must hand serial-port control back when it finishes.
            Assert.False(api.IsSerialPortControlled);

            // The same handler is reused. Only the device flag changes, so the exact message shows
            // that the DICOM check runs again on each Execute.
            api.HasDicomFunction = false;
            Assert.Equal("The Display Function DICOM is not exist on this monitor!",
                Assert.ThrowsAny<Exception>(() => handler.CalibrationAppService.Execute(CancellationToken.None)).Message);
        }

        [Fact]
        public void StoppedDicomCalibrationLeavesTheLutAsItWas()
        {
            var api = new MonitorApi();
            var handler = CheckTests.Join(_store, api);
            // The LUT is read before the run so the final comparison can show it was restored
            // after the cancellation.
            var lut = api.ReadLut();
            // Cancelling from inside the first progress report stops the run part way through,
            // after it has started changing the monitor.
            handler.CalibrationAppService.CheckProgressChanged += (sender, e) => handler.CalibrationAppService.Cancel();

            Assert.ThrowsAny<OperationCanceledException>(() => handler.CalibrationAppService.Execute(CancellationToken.None));
            Assert.Equal(lut, api.ReadLut());
        }

        [Fact]
        public void Calibration3DLutBringsShiftedPrimariesToTheTargetAndStoresItsRecord()
        {
            // The three primaries differ from the device defaults, which makes the baseline
            // colour-space check fail.
            var api = new MonitorApi
            {
                Primaries = new[] { new[] { 0.680, 0.310, 0.25 }, new[] { 0.250, 0.690, 0.68 }, new[] { 0.145, 0.045, 0.07 } },
            };
            var handler = CheckTests.Join(_store, api);
            handler.CheckColorSpaceAppService.Execute(CancellationToken.None);
            var before = handler.CheckColorSpaceAppService.CheckColorSpaceQaResultModel.Detail;
            var progress = CheckTests.Progress<CheckColorSpaceResult>(h => handler.Calibration3DLutAppService.CheckProgressChanged += h);

            Assert.Equal(ActionStatus.Ok, handler.Calibration3DLutAppService.Execute(CancellationToken.None));
            handler.CheckColorSpaceAppService.Execute(CancellationToken.None);

            var after = handler.CheckColorSpaceAppService.CheckColorSpaceQaResultModel.Detail;
            _output.WriteLine($"max xy deviation {before.Deviation.Max():0.0000} before, {after.Deviation.Max():0.0000} after");
            Assert.Equal("Failed", before.Judgement);
            Assert.Equal("Passed", after.Judgement);
            // Exactly one report reaches 100, and it is the last one, so completion is reported
            // only once.
            Assert.Single(progress, p => p.CompletionRates == 100);
            Assert.Equal(100, progress.Last().CompletionRates);
            Assert.Equal("Passed", progress.Last().CurrentStatus.Judgement);
            Assert.Equal(Status.Succeed, handler.Calibration3DLutAppService.SaveRecord());
            var history = new HistoryService(_store, Path.GetTempPath());
            // Because the store is new for this test, the filter leaves only the record just
            // saved, which is what Single requires.
            history.SearchByModel.ByActionType = "Calibration3DLut";
            history.Search();
            Assert.Equal("Passed", history.RecordsModels.Keys.Single().IsPassed);

            // The function flag is cleared after Join on the same handler, and the next Execute
            // must refuse with the 3D LUT message.
            api.Functions["3DLut"] = 0;
            Assert.Contains("3D Lut is not exist", Assert.ThrowsAny<Exception>(() => handler.Calibration3DLutAppService.Execute(CancellationToken.None)).Message);
        }
    }
}
