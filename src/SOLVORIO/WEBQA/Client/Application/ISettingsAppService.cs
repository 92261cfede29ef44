/*
 * Exposes the whole settings model together with a call to save it.
 */
using SOLVORIO.WEBQA.Client.Models.Settings;

namespace SOLVORIO.WEBQA.Client.Application
{
    public interface ISettingsAppService
    {
        AllSettings AllSettingsModel { get; }

        void Save();
    }
}
