/*
 * Binds the vision check page: the list of check patterns, the first image's result and the
 * overall result.
 */
using SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckVision;
using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.ViewModels
{
    public class CheckVisionViewModel : ViewModelBase
    {
        private List<CheckPattern> checkPattern;
        public List<CheckPattern> CheckPattern
        {
            get { return checkPattern; }
            set
            {
                checkPattern = value;
                // Only replacing the list notifies; adding to or removing from the existing List
                // raises nothing, so assign a new list to refresh the view.
                NotifyPropertyChanged("CheckPattern");
            }
        }

        private string checkVisionImage1Result;
        public string CheckVisionImage1Result
        {
            get { return checkVisionImage1Result; }
            set
            {
                checkVisionImage1Result = value;
                NotifyPropertyChanged("CheckVisionImage1Result");
            }
        }

        private string checkVisionResult;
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
