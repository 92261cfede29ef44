/*
 * A user's profile and contact details. Id stays null until the server assigns one, and the
 * server's upsert matches on Id, or else on Name and Organization. The reminder list starts empty.
 */
using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.Models.UserInformaiton
{
    public class User
    {
        public long? Id { get; set; }
        public string Name { get; set; }
        public string Organization { get; set; }
        public string EmailAddress { get; set; }
        public string Hospital { get; set; }
        public string Address { get; set; }
        public string Postcode { get; set; }
        public string PhoneNumber { get; set; }
        public List<EmailReminder> EmailReminders { get; set; } = new List<EmailReminder>();
    }
}
