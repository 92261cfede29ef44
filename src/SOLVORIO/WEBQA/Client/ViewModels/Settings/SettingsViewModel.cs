/*
 * Binds the settings page: server address, ambient standard, error standards, e-mail reminders, a
 * path, and site and user contact details. Most properties notify on every set. ErrorStandards and
 * Reminders only swap the reference when it differs and raise nothing, so views bound to them are
 * not told about replacements. ErrorStandard also checks the reference, but it uses
 * RaisePropertyChanged instead of NotifyPropertyChanged.
 */
using System.Collections.Generic;
using SOLVORIO.WEBQA.Client.Models.QaStandard;

namespace SOLVORIO.WEBQA.Client.ViewModels.Settings
{
    public class SettingsViewModel : ViewModelBase
    {
        private string _ipAddress;
        public string IPAddress
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
                NotifyPropertyChanged("IPAddress");
            }
        }

        /// <summary>
        /// The backing field is public; writing it directly bypasses the ConnectServer
        /// notification.
        /// </summary>
        public string _connectServer;
        public string ConnectServer
        {
            get { return _connectServer; }
            set
            {
                _connectServer = value;
                NotifyPropertyChanged("ConnectServer");
            }
        }

        private string _ambientStandardName;
        public string AmbientStandardName
        {
            get { return _ambientStandardName; }
            set
            {
                _ambientStandardName = value;
                NotifyPropertyChanged("AmbientStandardName");
            }
        }

        private List<QaErrorStandard> _errorStandards;
        public List<QaErrorStandard> ErrorStandards
        {
            get { return _errorStandards; }
            set
            {
                // The reference comparison skips repeat assignments of the same list, and even a
                // new list raises no change notification.
                if (_errorStandards != value)
                {
                    _errorStandards = value;
                }
            }
        }

        private QaErrorStandard _errorStandard;
        public QaErrorStandard ErrorStandard
        {
            get { return _errorStandard; }
            set
            {
                // QaErrorStandard is compared with !=, so unless that type overloads the operator,
                // only a different instance counts as a change.
                if (_errorStandard != value)
                {
                    _errorStandard = value;
                    this.RaisePropertyChanged("ErrorStandard");
                }
            }
        }

        private List<Models.UserInformaiton.EmailReminder> _reminders;
        public List<Models.UserInformaiton.EmailReminder> Reminders
        {
            get { return _reminders; }
            set
            {
                // Like ErrorStandards, this setter does not notify, so a new reminder list appears
                // in the view only when it is refreshed some other way.
                if (_reminders != value)
                {
                    _reminders = value;
                }
            }
        }

        private string _path;
        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                // Kept as plain text; nothing here checks that the path exists.
                NotifyPropertyChanged("Path");
            }
        }

        private string hospital;

        public string Hospital
        {
            get { return hospital; }
            set
            {
                hospital = value;
                // The site fields (hospital, department and room) are free text with no
                // validation.
                NotifyPropertyChanged("Hospital");
            }
        }

        private string department;

        public string Department
        {
            get { return department; }
            set
            {
                department = value;
                NotifyPropertyChanged("Department");
            }
        }

        private string room;

        public string Room
        {
            get { return room; }
            set
            {
                room = value;
                NotifyPropertyChanged("Room");
            }
        }

        private string userEmail;

        public string UserEmail
        {
            get { return userEmail; }
            set
            {
                userEmail = value;
                // E-mail addresses are stored as given; nothing here checks their format.
                NotifyPropertyChanged("UserEmail");
            }
        }

        private string pacsEmail;

        public string PacsEmail
        {
            get { return pacsEmail; }
            set
            {
                pacsEmail = value;
                NotifyPropertyChanged("PacsEmail");
            }
        }

        private string _pacsName;

        public string PacsName
        {
            get { return _pacsName; }
            set
            {
                _pacsName = value;
                // The string passed must match the property name exactly for bindings to refresh.
                NotifyPropertyChanged("PacsName");
            }
        }

        private string userName;

        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                NotifyPropertyChanged("UserName");
            }
        }

        private string userCode;

        public string UserCode
        {
            get { return userCode; }
            set
            {
                userCode = value;
                NotifyPropertyChanged("UserCode");
            }
        }

        private string userAddr;

        public string UserAddr
        {
            get { return userAddr; }
            set
            {
                userAddr = value;
                // Contact details are held only in this object; saving them happens elsewhere, not
                // here.
                NotifyPropertyChanged("UserAddr");
            }
        }

        private string userPhone;

        public string UserPhone
        {
            get { return userPhone; }
            set
            {
                userPhone = value;
                // The same notify-on-every-set pattern as the other contact fields, even when the
                // value is unchanged.
                NotifyPropertyChanged("UserPhone");
            }
        }
    }
}
