namespace SOLVORIO.WEBQA.Client.ViewModels
{
    /// <summary>
    /// Holds the brightness check page state as current and previous pairs. The pairs cover maximum
    /// luminance, default (alarm) luminance and the overall result, all as display strings. Every
    /// setter writes its field and raises change notification under its own property name, with no
    /// equality check. Setting a current value never moves the old one into the matching last
    /// property; the caller has to do that.
    /// </summary>
    public class CheckBrightnessViewModel : ViewModelBase
    {
        private string currentLMax;
        /// <summary>
        /// 当期最大亮度检查结果
        /// </summary>
        public string CurrentLMax
        {
            get { return currentLMax; }
            set
            {
                currentLMax = value;
                // The notification string must stay in step with the property name when renaming.
                NotifyPropertyChanged("CurrentLMax");
            }
        }

        private string currentLDefault;
        /// <summary>
        /// 当期报警亮度检查结果
        /// </summary>
        public string CurrentLDefault
        {
            get { return currentLDefault; }
            set
            {
                currentLDefault = value;
                NotifyPropertyChanged("CurrentLDefault");
            }
        }

        private string lastLMax;
        /// <summary>
        /// 上次最大亮度检查结果
        /// </summary>
        public string LastLMax
        {
            get { return lastLMax; }
            set
            {
                // Last values are set on their own; they do not follow the current ones.
                lastLMax = value;
                NotifyPropertyChanged("LastLMax");
            }
        }

        private string lastLDefault;
        /// <summary>
        /// 上次报警亮度检查结果
        /// </summary>
        public string LastLDefault
        {
            get { return lastLDefault; }
            set
            {
                lastLDefault = value;
                NotifyPropertyChanged("LastLDefault");
            }
        }

        private string lastCheckBrightnessResult;
        /// <summary>
        /// 上次检查亮度的结果
        /// </summary>
        public string LastCheckBrightnessResult
        {
            get { return lastCheckBrightnessResult; }
            set
            {
                lastCheckBrightnessResult = value;
                // The overall result is stored on its own and is not worked out from the luminance
                // values above.
                NotifyPropertyChanged("LastCheckBrightnessResult");
            }
        }

        private string checkBrightnessResult;
        /// <summary>
        /// 当前检查亮度的结果
        /// </summary>
        public string CheckBrightnessResult
        {
            get { return checkBrightnessResult; }
            set
            {
                checkBrightnessResult = value;
                NotifyPropertyChanged("CheckBrightnessResult");
            }
        }
    }
}
