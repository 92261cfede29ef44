/*
 * Reads the monitor's ambient, backlight, body and temperature sensors, and the front sensor where
 * the monitor has one. Each reading is judged against a fixed limit. Progress is reported after
 * each reading, and the overall verdict is Passed only when every reading that was taken passed.
 */
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckSensors;
using SOLVORIO.WEBQA.Client.Models.QaStandard;
using System;
using System.Linq;
using System.Threading;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// Reads the monitor's built-in sensors and judges each reading; the front sensor only on a
    /// monitor that has one. No external sensor or error standard is used.
    /// </summary>
    public class CheckSensorsManager : CheckManagerBase<CheckSensorsResults>
    {
        // Reading-room ambient light, backlight drift from its set point, operating temperature, and
        // how much brighter the front sensor must see white than black.
        private const double MaxAmbientLight = 50;
        private const double MaxBacklightDrift = 10;
        private const double MaxTemperature = 45;
        private const double MinFrontSensorContrast = 10;

        public CheckSensorsManager(Models.Monitor monitor) : base(monitor)
        {
        }

        public override CheckSensorsResults Check(Sensor sensor, QaErrorStandard standard, CancellationToken token, Action<CheckSensorsResults, double> progress)
        {
            var detail = new CheckSensorsResults();
            // Each sensor is read while the call's arguments are evaluated, so the reading happens
            // before Read checks the token.
            detail.CheckAmbientSensor = Read(token, "Ambient light sensor", MonitorApi.ReadAmbientSensor(), "lx", v => v <= MaxAmbientLight);
            progress(detail, 0);
            // The backlight passes within 10 of 100 %: 92 gives |−8| ≤ 10 and passes, while 111
            // fails.
            detail.CheckBackLight = Read(token, "Backlight sensor", MonitorApi.ReadBacklightSensor(), "%", v => Math.Abs(v - 100) <= MaxBacklightDrift);
            progress(detail, 20);
            // The body sensor's bool is mapped to 1 or 0 so it can take the same path as the
            // others; it passes only on true.
            detail.CheckBodySensor = Read(token, "Body sensor", MonitorApi.ReadBodySensor() ? 1 : 0, "", v => v == 1);
            progress(detail, 40);
            detail.CheckTemperature = Read(token, "Temperature sensor", MonitorApi.ReadTemperatureSensor(), "°C", v => v >= 0 && v <= MaxTemperature);
            progress(detail, 60);
            // With no FunctionList, or a flag other than 1, CheckFrontSensor is left as it is and
            // the last report is at 60.
            if (Monitor.FunctionList?.FrontSensorFunctionFlag == 1)
            {
                MonitorApi.ShowPatch(0, 0, 0);
                // Black is read directly, with no cancellation check. White must be at least ten
                // times black: black 2 and white 25 gives 25 ≥ 20, which passes.
                double black = MonitorApi.ReadFrontSensor();
                MonitorApi.ShowPatch(255, 255, 255);
                detail.CheckFrontSensor = Read(token, "Front sensor", MonitorApi.ReadFrontSensor(), "cd/m2", v => v >= MinFrontSensorContrast * black);
                progress(detail, 80);
            }
            var readings = new[] { detail.CheckAmbientSensor, detail.CheckBackLight, detail.CheckBodySensor, detail.CheckTemperature, detail.CheckFrontSensor };
            // Null readings are dropped before All, which judges only the readings that were
            // taken.
            detail.Judgement = Judge(readings.Where(r => r != null).All(r => r.Judgement == Passed));
            return detail;
        }

        private static CheckSensorsResult Read(CancellationToken token, string name, double value, string unit, Func<double, bool> isPassed)
        {
            // A cancelled token throws here, before any result object is built.
            token.ThrowIfCancellationRequested();
            return new CheckSensorsResult { Name = name, Value = value, Unit = unit, Judgement = Judge(isPassed(value)) };
        }
    }
}
