using SOLVORIO.WEBQA.Client.Application.ConnectToServer;
using System.Threading.Tasks;

namespace SOLVORIO.WEBQA.Client.Application.ToServer
{
    public class MonitorInformationManager
    {
        private readonly ToServerClient _client;

        public MonitorInformationManager(ToServerClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Creates or updates the monitor under the user and organisation unit and gives it the server's Id.
        /// </summary>
        public async Task CreatOrEdit(long? organizationUnitId, long? userId, Models.Monitor monitor)
        {
            var answer = await _client.PostAsync("api/monitors", new { OrganizationUnitId = organizationUnitId, UserId = userId, Monitor = monitor }).ConfigureAwait(false);
            monitor.Id = (long?)answer["Id"];
        }
    }
}
