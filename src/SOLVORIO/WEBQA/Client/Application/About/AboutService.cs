using SOLVORIO.WEBQA.Client.Infrastructure;

namespace SOLVORIO.WEBQA.Client.Application.About
{
    /// <summary>
    /// The about service over the local store; the licence key itself is read and written through
    /// the store's about information.
    /// </summary>
    public class AboutService : IAboutService
    {
        private readonly WEBQADAL _store;

        public AboutService(WEBQADAL coreService)
        {
            _store = coreService ?? LoaclDbHepler.WEBQADAL;
        }
    }
}
