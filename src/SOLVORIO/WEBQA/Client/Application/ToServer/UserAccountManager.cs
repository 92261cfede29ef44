using SOLVORIO.WEBQA.Client.Application.ConnectToServer;
using SOLVORIO.WEBQA.Client.Common;
using SOLVORIO.WEBQA.Client.Models.UserInformaiton;
using System;
using System.Net;
using System.Threading.Tasks;

namespace SOLVORIO.WEBQA.Client.Application.ToServer
{
    public class UserAccountManager
    {
        private readonly ToServerClient _client;

        public UserAccountManager(ToServerClient client)
        {
            _client = client;
        }

        /// <summary>
        /// The organisation unit the account login returned; null before a successful login.
        /// </summary>
        public long? CurrentOrganizationUnitId { get; private set; }

        /// <summary>
        /// The account login of this installation; false when the server refuses it or cannot be reached.
        /// </summary>
        public async Task<bool> Login()
        {
            CurrentOrganizationUnitId = null;
            try
            {
                // The client account is this machine's name; the server only checks that it is given.
                var answer = await _client.PostAsync("api/account/login", new { ClientName = Environment.MachineName }).ConfigureAwait(false);
                CurrentOrganizationUnitId = (long?)answer["OrganizationUnitId"];
            }
            catch (WebException ex)
            {
                LogHelper.WriteLog("UserAccountManager.Login", ex);
            }
            return CurrentOrganizationUnitId != null;
        }

        /// <summary>
        /// Creates or updates the user on the server and gives it the server's Id.
        /// </summary>
        public async Task<bool> CreateOrEdit(User user)
        {
            var answer = await _client.PostAsync("api/users", user).ConfigureAwait(false);
            user.Id = (long?)answer["Id"];
            return user.Id != null;
        }
    }
}
