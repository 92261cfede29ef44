/*
 * A named email address with a selection flag, used in the settings and in User.
 */
namespace SOLVORIO.WEBQA.Client.Models.UserInformaiton
{
    public class EmailReminder
    {
        public string Name { get; set; }
        public string EmailAddress { get; set; }
        public bool IsSelected { get; set; }
    }
}
