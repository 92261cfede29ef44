/*
 * Holds the sensor check page state: a current and a previous CheckSensorsResult for each of five
 * sensors. The sensors are ambient light, body presence, backlight, front sensor and temperature,
 * and the page also has an overall pass text and result text. Every setter replaces the stored
 * reference and raises change notification under the property's name, with no equality check. Only
 * replacing a whole result object notifies from here. Changing fields inside an existing
 * CheckSensorsResult does not raise anything in this class, so the view refreshes only if that
 * type notifies by itself.
 */
namespace SOLVORIO.WEBQA.Client.ViewModels
{
    public class CheckSensorsViewModel : ViewModelBase
    {
        /// <summary>
        /// Null until first assigned; bindings reading through it see nothing until a result object
        /// is set.
        /// </summary>
        private Models.QaBusiness.CheckSensors.CheckSensorsResult currentAmbientSensor;
        public Models.QaBusiness.CheckSensors.CheckSensorsResult CurrentAmbientSensor
        {
            get { return currentAmbientSensor; }
            set
            {
                currentAmbientSensor = value;
                // The literal must match the property name exactly for bound controls to update.
                NotifyPropertyChanged("CurrentAmbientSensor");
            }
        }

        private Models.QaBusiness.CheckSensors.CheckSensorsResult lastAmbientSensor;
        public Models.QaBusiness.CheckSensors.CheckSensorsResult LastAmbientSensor
        {
            get { return lastAmbientSensor; }
            set
            {
                lastAmbientSensor = value;
                // Last values are assigned separately; setting a current result never shifts the
                // old one into Last.
                NotifyPropertyChanged("LastAmbientSensor");
            }
        }

        private Models.QaBusiness.CheckSensors.CheckSensorsResult currentBodySensor;
        public Models.QaBusiness.CheckSensors.CheckSensorsResult CurrentBodySensor
        {
            get { return currentBodySensor; }
            set
            {
                currentBodySensor = value;
                NotifyPropertyChanged("CurrentBodySensor");
            }
        }

        private Models.QaBusiness.CheckSensors.CheckSensorsResult lastBodySensor;
        public Models.QaBusiness.CheckSensors.CheckSensorsResult LastBodySensor
        {
            get { return lastBodySensor; }
            set
            {
                lastBodySensor = value;
                // Assigning the same reference again still raises the notification.
                NotifyPropertyChanged("LastBodySensor");
            }
        }

        private Models.QaBusiness.CheckSensors.CheckSensorsResult currentBackLight;
        public Models.QaBusiness.CheckSensors.CheckSensorsResult CurrentBackLight
        {
            get { return currentBackLight; }
            set
            {
                currentBackLight = value;
                NotifyPropertyChanged("CurrentBackLight");
            }
        }

        private Models.QaBusiness.CheckSensors.CheckSensorsResult lastBackLight;
        public Models.QaBusiness.CheckSensors.CheckSensorsResult LastBackLight
        {
            get { return lastBackLight; }
            set
            {
                lastBackLight = value;
                // Current and last backlight results are separate references, so they can differ
                // or be the same object.
                NotifyPropertyChanged("LastBackLight");
            }
        }

        private Models.QaBusiness.CheckSensors.CheckSensorsResult currentFrontSensor;
        public Models.QaBusiness.CheckSensors.CheckSensorsResult CurrentFrontSensor
        {
            get { return currentFrontSensor; }
            set
            {
                currentFrontSensor = value;
                NotifyPropertyChanged("CurrentFrontSensor");
            }
        }

        private Models.QaBusiness.CheckSensors.CheckSensorsResult lastFrontSensor;
        public Models.QaBusiness.CheckSensors.CheckSensorsResult LastFrontSensor
        {
            get { return lastFrontSensor; }
            set
            {
                lastFrontSensor = value;
                // Follows the same replace-then-notify pattern as the other nine sensor
                // properties.
                NotifyPropertyChanged("LastFrontSensor");
            }
        }

        private Models.QaBusiness.CheckSensors.CheckSensorsResult currentTemperature;
        public Models.QaBusiness.CheckSensors.CheckSensorsResult CurrentTemperature
        {
            get { return currentTemperature; }
            set
            {
                currentTemperature = value;
                NotifyPropertyChanged("CurrentTemperature");
            }
        }

        private Models.QaBusiness.CheckSensors.CheckSensorsResult lastTemperature;
        public Models.QaBusiness.CheckSensors.CheckSensorsResult LastTemperature
        {
            get { return lastTemperature; }
            set
            {
                lastTemperature = value;
                // Temperature is held as the same result type as the other sensors, not as a
                // number.
                NotifyPropertyChanged("LastTemperature");
            }
        }

        private string isPassed;
        /// <summary>
        /// A string, not a bool; the text is kept as given and nothing here maps it to pass or
        /// fail.
        /// </summary>
        public string IsPassed
        {
            get { return isPassed; }
            set
            {
                isPassed = value;
                NotifyPropertyChanged("IsPassed");
            }
        }

        private string checkSensorsResult;
        public string CheckSensorsResult
        {
            get { return checkSensorsResult; }
            set
            {
                checkSensorsResult = value;
                // Nothing here combines the five sensor results; this overall text is set by the
                // caller.
                NotifyPropertyChanged("CheckSensorsResult");
            }
        }
    }
}
