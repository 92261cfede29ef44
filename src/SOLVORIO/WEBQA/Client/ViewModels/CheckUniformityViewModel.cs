/*
 * Binds the uniformity check page: current gray scale, measurement, screen location, current
 * result and last result. All are strings, and each property notifies under its own name on every
 * set.
 */
namespace SOLVORIO.WEBQA.Client.ViewModels
{
    public class CheckUniformityViewModel : ViewModelBase
    {
        /// <summary>
        /// The backing fields are public, so a direct write skips the notification the property
        /// raises.
        /// </summary>
        public string currentGrayScale;
        public string CurrentGrayScale
        {
            get { return currentGrayScale; }
            set
            {
                currentGrayScale = value;
                NotifyPropertyChanged("CurrentGrayScale");
            }
        }

        public string currentMeasurement;
        public string CurrentMeasurement
        {
            get { return currentMeasurement; }
            set
            {
                currentMeasurement = value;
                NotifyPropertyChanged("CurrentMeasurement");
            }
        }

        public string currentLocation;
        public string CurrentLocation
        {
            get { return currentLocation; }
            set
            {
                currentLocation = value;
                NotifyPropertyChanged("CurrentLocation");
            }
        }

        public string currentResult;
        public string CurrentResult
        {
            get { return currentResult; }
            set
            {
                currentResult = value;
                // Setting CurrentResult does not update LastResult; the caller must set that
                // separately.
                NotifyPropertyChanged("CurrentResult");
            }
        }

        public string lastResult;
        public string LastResult
        {
            get { return lastResult; }
            set
            {
                lastResult = value;
                NotifyPropertyChanged("LastResult");
            }
        }
    }
}
