using SOLVORIO.WEBQA.Client.ViewModels;

namespace DORVETOR.ViewModels
{
    /// <summary>
    /// The licence message and the status line of the QA control.
    /// </summary>
    public class QAViewModel : ViewModelBase
    {
        // The English failure text, so the licence message is not empty when the host never sets a language.
        private string hasLicense = "Activation failed, please check License.";
        private string status = string.Empty;

        public string HasLicense
        {
            get { return hasLicense; }
            set
            {
                hasLicense = value;
                NotifyPropertyChanged("HasLicense");
            }
        }

        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                NotifyPropertyChanged("Status");
            }
        }
    }
}
