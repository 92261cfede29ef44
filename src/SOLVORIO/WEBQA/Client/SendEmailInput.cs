/*
 * Supplies SMTP connection settings and message fields for a result notification e-mail. The four
 * connection properties start from built-in defaults. Each of their getters scans appSettings on
 * every read and copies in a matching entry, so a configured value overrides both the default and
 * anything assigned through the setter. The recipients, title and content are plain in-memory
 * values, and both recipients start empty.
 */
using System;
using System.Configuration;

namespace SOLVORIO.WEBQA.Client
{
    public class SendEmailInput
    {
        private string _emailHost = "smtp.ionos.co.uk";
        public string EmailHost
        {
            get
            {
                // Key matching uses ordinal, case-sensitive Equals. With no matching key, the
                // field keeps the default or the last value set.
                foreach (string key in ConfigurationManager.AppSettings)
                {
                    if (key.Equals("EmailHost"))
                    {
                        _emailHost = ConfigurationManager.AppSettings[key];
                    }
                }
                return _emailHost;
            }
            set { _emailHost = value; }
        }

        private int _port = 587;
        public int Port
        {
            get
            {
                foreach (string key in ConfigurationManager.AppSettings)
                {
                    if (key.Equals("Port"))
                    {
                        // A non-numeric Port entry makes Convert.ToInt32 throw, so every read of
                        // Port fails until the setting is fixed.
                        _port = Convert.ToInt32(ConfigurationManager.AppSettings[key]);
                    }
                }
                return _port;
            }
            set { _port = value; }
        }

        private string _sendEmailAddress = "qa-notify@mailer.example";
        public string SendEmailAddress
        {
            get
            {
                foreach (string key in ConfigurationManager.AppSettings)
                {
                    if (key.Equals("SendEmailAddress"))
                    {
                        _sendEmailAddress = ConfigurationManager.AppSettings[key];
                    }
                }
                return _sendEmailAddress;
            }
            set { _sendEmailAddress = value; }
        }

        private string _sendEmailPwd = "<SMTP_PASSWORD>";
        public string SendEmailPwd
        {
            get
            {
                foreach (string key in ConfigurationManager.AppSettings)
                {
                    if (key.Equals("SendEmailPwd"))
                    {
                        _sendEmailPwd = ConfigurationManager.AppSettings[key];
                    }
                }
                return _sendEmailPwd;
            }
            set { _sendEmailPwd = value; }
        }

        private string _receiveEmailAddress1 = "";
        /// <summary>
        /// An empty recipient stays empty; nothing here checks the format of an address.
        /// </summary>
        public string ReceiveEmailAddress1 { get { return _receiveEmailAddress1; } set { _receiveEmailAddress1 = value; } }
        private string _receiveEmailAddress2 = "";
        public string ReceiveEmailAddress2 { get { return _receiveEmailAddress2; } set { _receiveEmailAddress2 = value; } }
        private string _emailTitle = "[SOLVORIO.WEBQA]:Quality Control Action Execution Result Message";
        public string EmailTitle { get { return _emailTitle; } set { _emailTitle = value; } }
        private string _emailContent = "Qa Check Results Notification";
        public string EmailContent { get { return _emailContent; } set { _emailContent = value; } }
    }
}
