using System;

namespace SOLVORIO.WEBQA.Client.ViewModels
{
    /// <summary>
    /// Base of the view models; both methods raise PropertyChanged unconditionally.
    /// </summary>
    public class ViewModelBase : BaseNotifyPropertyChanged
    {
        public void NotifyPropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        public void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
