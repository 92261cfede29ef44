/*
 * Holds flags for mailing after passed and after failed results, and an EmailReminder list that
 * starts empty rather than null.
 */
using SOLVORIO.WEBQA.Client.Models.UserInformaiton;
using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.Models.Settings
{
    public class EmailNotifierSettings
    {
        public bool IsPassedSendMail { get; set; }
        public bool IsFailedSendMail { get; set; }
        public List<EmailReminder> Reminders { get; set; } = new List<EmailReminder>();
    }
}
