/*
 * Server settings, applying them, the shared client and a five-second connection test, as
 * ConnectToServerService provides them.
 */
using SOLVORIO.WEBQA.Client.Models.Settings;
using System.Threading.Tasks;

namespace SOLVORIO.WEBQA.Client.Application.ConnectToServer
{
    public interface IConnectToServerService
    {
        ToServerSettings ToServerSettingsModel { get; }

        void Apply();

        ToServerClient GetToServerInstance();

        Task<Models.Status> TestConnect();
    }
}
