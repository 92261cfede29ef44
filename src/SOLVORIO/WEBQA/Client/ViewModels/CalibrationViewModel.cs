/*
 * Exposes calibration page values to bindings as strings: current brightness and 3D LUT results,
 * the previous result, target brightness, target colour temperature and the uniformity method.
 * Each setter stores the value and then calls NotifyPropertyChanged. No setter compares old and
 * new values, so assigning the same value notifies again. Formatting numbers into text is left to
 * the code that assigns them.
 */
namespace SOLVORIO.WEBQA.Client.ViewModels
{
    public class CalibrationViewModel : ViewModelBase
    {
        private string currentCalibrationResult;
        /// <summary>
        /// 当期执行校准后更新的亮度
        /// </summary>
        public string CurrentCalibrationResult
        {
            get { return currentCalibrationResult; }
            set
            {
                currentCalibrationResult = value;
                // The name passed must match the property name exactly, or bound controls will not
                // refresh.
                NotifyPropertyChanged("CurrentCalibrationResult");
            }
        }

        private string currentCalibration3DLutResult;
        /// <summary>
        /// 当期执行校准后更新的lut3d
        /// </summary>
        public string CurrentCalibration3DLutResult
        {
            get { return currentCalibration3DLutResult; }
            set
            {
                currentCalibration3DLutResult = value;
                // Like every setter here, the field is written before notifying, so handlers read
                // the new value.
                NotifyPropertyChanged("CurrentCalibration3DLutResult");
            }
        }

        private string lastCalibrationResult;
        /// <summary>
        /// 上次页面结果
        /// </summary>
        public string LastCalibrationResult
        {
            get { return lastCalibrationResult; }
            set
            {
                lastCalibrationResult = value;
                NotifyPropertyChanged("LastCalibrationResult");
            }
        }

        private string targetBrightness;
        /// <summary>
        /// 目标亮度
        /// </summary>
        public string TargetBrightness
        {
            get { return targetBrightness; }
            set
            {
                targetBrightness = value;
                // Targets are held as text; nothing here parses or range-checks them.
                NotifyPropertyChanged("TargetBrightness");
            }
        }

        private string targetColorTemperature;
        /// <summary>
        /// 目标色温
        /// </summary>
        public string TargetColorTemperature
        {
            get { return targetColorTemperature; }
            set
            {
                targetColorTemperature = value;
                NotifyPropertyChanged("TargetColorTemperature");
            }
        }

        private string uniformityCal;
        /// <summary>
        /// 校准方法
        /// </summary>
        public string UniformityCal
        {
            get { return uniformityCal; }
            set
            {
                uniformityCal = value;
                NotifyPropertyChanged("UniformityCal");
            }
        }

    }
}
