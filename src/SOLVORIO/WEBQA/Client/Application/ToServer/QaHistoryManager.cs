using SOLVORIO.WEBQA.Client.Application.ConnectToServer;
using SOLVORIO.WEBQA.Client.Models.History;
using System.Threading.Tasks;

namespace SOLVORIO.WEBQA.Client.Application.ToServer
{
    public class QaHistoryManager
    {
        private readonly ToServerClient _client;

        public QaHistoryManager(ToServerClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Posts a check record of the user's monitor (server Ids); the attachment goes along as it is.
        /// Returns the Id the server gave the entry.
        /// </summary>
        public async Task<long?> Create(long? userId, long? monitorId, object attachment, Record record)
        {
            var answer = await _client.PostAsync("api/qa-histories", new { UserId = userId, MonitorId = monitorId, Attachment = attachment, Record = record }).ConfigureAwait(false);
            return (long?)answer["Id"];
        }
    }
}
