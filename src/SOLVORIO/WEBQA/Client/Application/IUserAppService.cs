/*
 * Exposes the user information model together with a call to save it.
 */
using SOLVORIO.WEBQA.Client.Models.UserInformaiton;

namespace SOLVORIO.WEBQA.Client.Application
{
    public interface IUserAppService
    {
        User UserInformationModel { get; }

        void Save();
    }
}
