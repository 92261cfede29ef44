/*
 * Gathers the one-key run page's summary for three checks: brightness, sensors and GSDF. For each
 * check it holds the last result and time and the current result and elapsed time. Every value is
 * a string set by the caller. Each property raises change notification under its own name on every
 * write.
 */
namespace SOLVORIO.WEBQA.Client.ViewModels
{
    public class CheckOneKeyRunViewModel : ViewModelBase
    {
        /// <summary>
        /// The backing fields are public. Writing one directly, rather than through its property,
        /// changes the value without notifying, so bound views keep showing the old text.
        /// </summary>
        public string checkBrightnessLastResult;
        public string CheckBrightnessLastResult
        {
            get { return checkBrightnessLastResult; }
            set
            {
                checkBrightnessLastResult = value;
                // Passing the property name as a literal means renaming the property also needs
                // this string changed.
                NotifyPropertyChanged("CheckBrightnessLastResult");
            }
        }

        public string checkBrightnessLastTime;
        public string CheckBrightnessLastTime
        {
            get { return checkBrightnessLastTime; }
            set
            {
                checkBrightnessLastTime = value;
                // Times are plain text; no date parsing or formatting happens here.
                NotifyPropertyChanged("CheckBrightnessLastTime");
            }
        }

        public string checkSensorsLastResult;
        public string CheckSensorsLastResult
        {
            get { return checkSensorsLastResult; }
            set
            {
                checkSensorsLastResult = value;
                NotifyPropertyChanged("CheckSensorsLastResult");
            }
        }

        public string checkSensorsLastTime;
        public string CheckSensorsLastTime
        {
            get { return checkSensorsLastTime; }
            set
            {
                checkSensorsLastTime = value;
                NotifyPropertyChanged("CheckSensorsLastTime");
            }
        }

        public string checkGsdfLastResult;
        public string CheckGsdfLastResult
        {
            get { return checkGsdfLastResult; }
            set
            {
                checkGsdfLastResult = value;
                NotifyPropertyChanged("CheckGsdfLastResult");
            }
        }

        public string checkGsdfLastTime;
        public string CheckGsdfLastTime
        {
            get { return checkGsdfLastTime; }
            set
            {
                checkGsdfLastTime = value;
                NotifyPropertyChanged("CheckGsdfLastTime");
            }
        }

        /// <summary>
        /// Current results are independent of the Last ones; copying a finished run into Last is
        /// done elsewhere, not here.
        /// </summary>
        public string checkBrightnessCurrentResult;
        public string CheckBrightnessCurrentResult
        {
            get { return checkBrightnessCurrentResult; }
            set
            {
                checkBrightnessCurrentResult = value;
                NotifyPropertyChanged("CheckBrightnessCurrentResult");
            }
        }

        /// <summary>
        /// Elapsed time is stored exactly as given, so units and format depend on whoever sets it.
        /// </summary>
        public string checkBrightnessElapsedTime;
        public string CheckBrightnessElapsedTime
        {
            get { return checkBrightnessElapsedTime; }
            set
            {
                checkBrightnessElapsedTime = value;
                NotifyPropertyChanged("CheckBrightnessElapsedTime");
            }
        }

        public string checkSensorsCurrentResult;
        public string CheckSensorsCurrentResult
        {
            get { return checkSensorsCurrentResult; }
            set
            {
                checkSensorsCurrentResult = value;
                NotifyPropertyChanged("CheckSensorsCurrentResult");
            }
        }

        public string checkSensorsElapsedTime;
        public string CheckSensorsElapsedTime
        {
            get { return checkSensorsElapsedTime; }
            set
            {
                checkSensorsElapsedTime = value;
                NotifyPropertyChanged("CheckSensorsElapsedTime");
            }
        }

        public string checkGsdfCurrentResult;
        public string CheckGsdfCurrentResult
        {
            get { return checkGsdfCurrentResult; }
            set
            {
                checkGsdfCurrentResult = value;
                NotifyPropertyChanged("CheckGsdfCurrentResult");
            }
        }

        public string checkGsdfElapsedTime;
        public string CheckGsdfElapsedTime
        {
            get { return checkGsdfElapsedTime; }
            set
            {
                checkGsdfElapsedTime = value;
                // The same notify-on-every-set pattern as the other eleven properties, including
                // when the value is unchanged.
                NotifyPropertyChanged("CheckGsdfElapsedTime");
            }
        }
    }
}
