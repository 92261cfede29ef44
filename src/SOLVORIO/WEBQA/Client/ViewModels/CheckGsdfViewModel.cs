/*
 * Binds the GSDF check page: the gray level being measured, its brightness, the current result and
 * the last result. All are strings, and each setter notifies under its property name on every
 * assignment, even when the value is unchanged.
 */
namespace SOLVORIO.WEBQA.Client.ViewModels
{
    public class CheckGsdfViewModel : ViewModelBase
    {
        private string currentGrayLevel;
        /// <summary>
        /// 当期灰阶
        /// </summary>
        public string CurrentGrayLevel
        {
            get { return currentGrayLevel; }
            set
            {
                currentGrayLevel = value;
                // The literal must match the property name, or the view will not update.
                NotifyPropertyChanged("CurrentGrayLevel");
            }
        }

        private string currentBrightness;
        /// <summary>
        /// 当期亮度
        /// </summary>
        public string CurrentBrightness
        {
            get
            {
                return currentBrightness;
            }
            set
            {
                currentBrightness = value;
                NotifyPropertyChanged("CurrentBrightness");
            }
        }

        private string currentResult;
        /// <summary>
        /// 当期结果
        /// </summary>
        public string CurrentResult
        {
            get
            {
                return currentResult;
            }
            set
            {
                // Setting CurrentResult leaves LastResult alone; moving the old value over is the
                // caller's job.
                currentResult = value;
                NotifyPropertyChanged("CurrentResult");
            }
        }

        private string lastResult;
        /// <summary>
        /// 上次的页面显示结果
        /// </summary>
        public string LastResult
        {
            get
            {
                return lastResult;
            }
            set
            {
                lastResult = value;
                NotifyPropertyChanged("LastResult");
            }
        }
    }
}
