using SOLVORIO.WEBQA.Client.Application.QaBusiness;
using SOLVORIO.WEBQA.Client.Infrastructure;

namespace SOLVORIO.WEBQA.Client.Application.Monitor
{
    /// <summary>
    /// One online monitor with its check and calibration services. AppServiceProxy.Refresh and the
    /// Settings page set the sensor on the brightness, GSDF, uniformity, calibration, 3D LUT and
    /// one-key managers, and the error standard on the brightness, GSDF and uniformity managers.
    /// Colour space takes both through the brightness manager; the one-key run and, by way of colour
    /// space, 3D LUT take the error standard from it.
    /// </summary>
    public class MonitorHandler
    {
        public MonitorHandler(Models.Monitor monitor, WEBQADAL coreService)
        {
            OnlineMonitor = new OnlineMonitor(monitor);
            var brightness = new CheckBrightnessManager(monitor);
            var gsdf = new CheckGsdfManager(monitor);
            var sensors = new CheckSensorsManager(monitor);
            var colorSpace = new CheckColorSpaceManager(monitor, brightness);
            CheckBrightnessAppService = new CheckBrightnessAppService(brightness, coreService);
            CheckGsdfAppService = new CheckGsdfAppService(gsdf, coreService);
            CheckSensorsAppService = new CheckSensorsAppService(sensors, coreService);
            CheckUniformityAppService = new CheckUniformityAppService(new CheckUniformityManager(monitor), coreService);
            CheckVisionAppService = new CheckVisionAppService(new CheckVisionManager(monitor), coreService);
            CheckColorSpaceAppService = new CheckColorSpaceAppService(colorSpace, coreService);
            CheckOneKeyRunAppService = new CheckOneKeyRunAppService(new CheckOneKeyRunManager(monitor, brightness, gsdf, sensors), coreService);
            CalibrationAppService = new CalibrationAppService(new CalibrationManager(monitor));
            Calibration3DLutAppService = new Calibration3DLutAppService(new Calibration3DLutManager(monitor, colorSpace), coreService);
        }

        public OnlineMonitor OnlineMonitor { get; }
        public CheckBrightnessAppService CheckBrightnessAppService { get; }
        public CheckGsdfAppService CheckGsdfAppService { get; }
        public CheckSensorsAppService CheckSensorsAppService { get; }
        public CheckUniformityAppService CheckUniformityAppService { get; }
        public CheckVisionAppService CheckVisionAppService { get; }
        public CheckColorSpaceAppService CheckColorSpaceAppService { get; }
        public CheckOneKeyRunAppService CheckOneKeyRunAppService { get; }
        public CalibrationAppService CalibrationAppService { get; }
        public Calibration3DLutAppService Calibration3DLutAppService { get; }
    }
}
