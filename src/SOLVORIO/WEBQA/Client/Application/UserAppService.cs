using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models.UserInformaiton;
using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.Application
{
    /// <summary>
    /// The local user profile, loaded from the store (or empty) and saved back to it.
    /// </summary>
    public class UserAppService : IUserAppService
    {
        private readonly WEBQADAL _store;

        public UserAppService(WEBQADAL coreService)
        {
            _store = coreService ?? LoaclDbHepler.WEBQADAL;
            UserInformationModel = _store.Get<User>() ?? new User();
            UserInformationModel.EmailReminders = UserInformationModel.EmailReminders ?? new List<EmailReminder>();
        }

        public User UserInformationModel { get; }

        public void Save()
        {
            _store.Set(UserInformationModel);
        }
    }
}
