using Devices;
using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models.QaBusiness;
using SOLVORIO.WEBQA.Client.Models.QaStandard;
using System;
using System.Threading;

namespace SOLVORIO.WEBQA.Client.Application.QaBusiness
{
    /// <summary>
    /// Base of the managers: the monitor they work on, the sensor they measure with and the error
    /// standard they judge by. A manager the settings are not pushed to takes both from the manager
    /// given as its settings source.
    /// </summary>
    public abstract class QaManagerBase
    {
        public const string Passed = "Passed";
        public const string Failed = "Failed";
        // AppServiceProxy recognises these texts.
        public const string MessageNoDicom = "The Display Function DICOM is not exist on this monitor!";
        public const string MessageNo3DLut = "The Display Function 3D Lut is not exist on this monitor!";
        public const string MessageMinimumLuminance = "The measured brightness is less than 0.05, so GSDF can not be verified!";
        public const string MessageSingleScreen = "The current test needs to be performed in single-screen mode.";

        private readonly QaManagerBase _settingsSource;
        private Sensor _sensor;
        private QaErrorStandard _qaErrorStandard;

        protected QaManagerBase(Models.Monitor monitor, QaManagerBase settingsSource = null)
        {
            Monitor = monitor;
            _settingsSource = settingsSource;
        }

        public Models.Monitor Monitor { get; }

        public Sensor SensorHelper
        {
            get => _sensor ?? _settingsSource?.SensorHelper;
            set => _sensor = value;
        }

        public QaErrorStandard QaErrorStandard
        {
            get => _qaErrorStandard ?? _settingsSource?.QaErrorStandard;
            set => _qaErrorStandard = value;
        }

        protected MonitorApi MonitorApi => Monitor.MonitorHandler.MonitorApi;

        /// <summary>
        /// Shows a patch and reads its light; a cancelled token stops before the patch is shown.
        /// </summary>
        protected Measurement Measure(Sensor sensor, CancellationToken token, int red, int green, int blue, ScreenPosition position = ScreenPosition.Centre)
        {
            token.ThrowIfCancellationRequested();
            if (sensor == null)
            {
                throw new InvalidOperationException("No sensor is selected.");
            }
            MonitorApi.ShowPatch(red, green, blue, position);
            return sensor.Measure(MonitorApi);
        }

        protected Measurement MeasureGrey(Sensor sensor, CancellationToken token, int level, ScreenPosition position = ScreenPosition.Centre)
        {
            return Measure(sensor, token, level, level, level, position);
        }

        protected void RequireDicom()
        {
            if (!MonitorApi.HasDicomFunction)
            {
                throw new InvalidOperationException(MessageNoDicom);
            }
        }

        protected void Require3DLut()
        {
            if (!MonitorApi.Has3DLutFunction)
            {
                throw new InvalidOperationException(MessageNo3DLut);
            }
        }

        /// <summary>
        /// The GSDF starts at 0.05 cd/m2; a darker black cannot be judged or calibrated against it.
        /// </summary>
        protected static void RequireGsdfRange(double blackLuminance)
        {
            if (blackLuminance < Gsdf.MinLuminance)
            {
                throw new InvalidOperationException(MessageMinimumLuminance);
            }
        }

        protected static QaErrorStandard Require(QaErrorStandard standard)
        {
            return standard ?? throw new InvalidOperationException("No QA error standard is set.");
        }

        protected static string Judge(bool isPassed)
        {
            return isPassed ? Passed : Failed;
        }
    }
}
