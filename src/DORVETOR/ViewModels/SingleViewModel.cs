/*
 * Holds current readings and text outcomes for the sensor, brightness, GSDF, color, uniformity and
 * vision checks as bindable properties. The class computes nothing itself: outside code writes
 * these properties in any order. Each write stores into a backing field and then calls
 * NotifyPropertyChanged with the property's exact name, so listeners reading the property see the
 * new value. Every write notifies, even one that leaves the value unchanged.
 */
using SOLVORIO.WEBQA.Client.ViewModels;
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckSensors;

namespace DORVETOR.ViewModels
{
    public class SingleViewModel : ViewModelBase
    {
        /// <summary>
        /// One CheckSensorsResult per sensor reading. Only assigning a new value through the
        /// property notifies; changes made inside a held value raise nothing from this class.
        /// </summary>
        private CheckSensorsResult currentAmbientSensor;
        private CheckSensorsResult currentBodySensor;
        private CheckSensorsResult currentBackLight;
        private CheckSensorsResult currentFrontSensor;
        private CheckSensorsResult currentTemperature;

        /// <summary>
        /// Text results and details for each check. They are null until first assigned, so bound
        /// views show nothing before the first write.
        /// </summary>
        private string checkSensorsResult;
        private string checkBrightnessMaxDetail;
        private string checkBrightnessDefaultDetail;
        private string checkBrightnessResult;
        private string currentGrayLevel;
        private string currentBrightness;
        private string checkGsdfResultDetail;
        private string checkGsdfResult;
        private string checkColorResultDetail;
        private string checkColorResult;
        /// <summary>
        /// These four fields are public, so writing them directly skips the matching setter and
        /// raises no notification. Assign through CurrentGrayScale, CurrentMeasurement,
        /// CheckUniformityCurrentLocation and CheckUniformityResult instead.
        /// </summary>
        public string currentGrayScale;
        public string currentMeasurement;
        public string checkUniformityCurrentLocation;
        public string checkUniformityResult;
        private string checkUniformityResultDeatail;
        private string checkVisionImage1Result;
        private string checkVisionResult;


        /// <summary>
        /// All setters follow the same order: store, then notify. A handler that reads the property
        /// back during the notification therefore gets the new value; swapping the two steps would
        /// hand it the old one.
        /// </summary>
        public CheckSensorsResult CurrentAmbientSensor
        {
            get { return currentAmbientSensor; }
            set
            {
                currentAmbientSensor = value;
                NotifyPropertyChanged("CurrentAmbientSensor");
            }
        }

        public CheckSensorsResult CurrentBodySensor
        {
            get { return currentBodySensor; }
            set
            {
                currentBodySensor = value;
                NotifyPropertyChanged("CurrentBodySensor");
            }
        }
        public CheckSensorsResult CurrentBackLight
        {
            get { return currentBackLight; }
            set
            {
                currentBackLight = value;
                NotifyPropertyChanged("CurrentBackLight");
            }
        }
        public CheckSensorsResult CurrentFrontSensor
        {
            get { return currentFrontSensor; }
            set
            {
                currentFrontSensor = value;
                NotifyPropertyChanged("CurrentFrontSensor");
            }
        }


        public CheckSensorsResult CurrentTemperature
        {
            get { return currentTemperature; }
            set
            {
                currentTemperature = value;
                NotifyPropertyChanged("CurrentTemperature");
            }
        }

        /// <summary>
        /// Overall sensor outcome as text, kept separate from the five per-sensor result objects
        /// above.
        /// </summary>
        public string CheckSensorsResult
        {
            get { return checkSensorsResult; }
            set
            {
                checkSensorsResult = value;
                NotifyPropertyChanged("CheckSensorsResult");
            }
        }
        /// <summary>
        /// Brightness keeps two detail strings, for the maximum and default levels, plus an overall
        /// result. Each notifies on its own, so updating all three fires three notifications.
        /// </summary>
        public string CheckBrightnessMaxDetail
        {
            get { return checkBrightnessMaxDetail; }
            set
            {
                checkBrightnessMaxDetail = value;
                NotifyPropertyChanged("CheckBrightnessMaxDetail");
            }
        }
        public string CheckBrightnessDefaultDetail
         {
            get { return checkBrightnessDefaultDetail; }
            set
            {
                checkBrightnessDefaultDetail = value;
                NotifyPropertyChanged("CheckBrightnessDefaultDetail");
            }
        }
        public string CheckBrightnessResult
        {
            get { return checkBrightnessResult; }
            set
            {
                checkBrightnessResult = value;
                NotifyPropertyChanged("CheckBrightnessResult");}}
    

        /// <summary>
        /// Live values that may be rewritten many times during a check; each write raises one
        /// notification.
        /// </summary>
        public string CurrentGrayLevel
        {
            get { return currentGrayLevel; }
            set {
                currentGrayLevel = value;
                NotifyPropertyChanged("CurrentGrayLevel");}}
    
        public string CurrentBrightness {
            get { return currentBrightness; }
            set {
                currentBrightness = value;
                NotifyPropertyChanged("CurrentBrightness");
            }
        }
        /// <summary>
        /// GSDF output is split into a detail text and a result text, set independently.
        /// </summary>
        public string CheckGsdfResultDetail
        {
            get { return checkGsdfResultDetail; }
            set
            {
                checkGsdfResultDetail = value;
                NotifyPropertyChanged("CheckGsdfResultDetail");}}
    
        public string CheckGsdfResult {
            get { return checkGsdfResult; }
            set
            {
                checkGsdfResult = value;
                NotifyPropertyChanged("CheckGsdfResult");
            }
        }

        /// <summary>
        /// Color output follows the same detail-plus-result split as GSDF.
        /// </summary>
        public string CheckColorResultDetail
        {
            get { return checkColorResultDetail; }
            set
            {
                checkColorResultDetail = value;
                NotifyPropertyChanged("CheckColorResultDetail");
            }
        }

        public string CheckColorResult
        {
            get { return checkColorResult; }
            set
            {
                checkColorResult = value;
                NotifyPropertyChanged("CheckColorResult");
            }
        }
        /// <summary>
        /// Backed by the public field currentGrayScale. Only assignments made through this property
        /// notify listeners.
        /// </summary>
        public string CurrentGrayScale
        {
            get { return currentGrayScale; }
            set {
                currentGrayScale = value;
                NotifyPropertyChanged("CurrentGrayScale");}}
    
        public string CurrentMeasurement {
            get { return currentMeasurement; }
            set
            {
                currentMeasurement = value;
                NotifyPropertyChanged("CurrentMeasurement");
            }
        }
        
        /// <summary>
        /// Backed by a public field, like CurrentGrayScale. Notification happens only when the
        /// value is set through this property.
        /// </summary>
        public string CheckUniformityCurrentLocation
        {
            get { return checkUniformityCurrentLocation; }
            set { checkUniformityCurrentLocation = value;
                NotifyPropertyChanged("CheckUniformityCurrentLocation");
            }
        }
        public string CheckUniformityResult{
            get { return checkUniformityResult; }
            set {
                checkUniformityResult = value;
                NotifyPropertyChanged("CheckUniformityResult");
            }
        }
        /// <summary>
        /// The name passed to NotifyPropertyChanged must match the property name exactly, spelling
        /// included, or listeners bound to the property will not refresh.
        /// </summary>
        public string CheckUniformityResultDeatail
        {
            get { return checkUniformityResultDeatail; }
            set
            {
                checkUniformityResultDeatail = value;
                NotifyPropertyChanged("CheckUniformityResultDeatail");
            }
        }

        /// <summary>
        /// Result for one image of the vision check, held apart from the overall CheckVisionResult
        /// below.
        /// </summary>
        public string CheckVisionImage1Result
        {
            get { return checkVisionImage1Result; }
            set
            {
                checkVisionImage1Result = value;
                NotifyPropertyChanged("CheckVisionImage1Result");
            }
        }
        public string CheckVisionResult
        {
            get { return checkVisionResult; }
            set
            {
                checkVisionResult = value;
                NotifyPropertyChanged("CheckVisionResult");
            }
        }
    }
}
