using SOLVORIO.WEBQA.Client.Infrastructure;
using SOLVORIO.WEBQA.Client.Models.QaStandard;
using SOLVORIO.WEBQA.Client.Models.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SOLVORIO.WEBQA.Client.Application
{
    /// <summary>
    /// The settings kept in the local store. Without stored settings it starts from defaults: the
    /// three sensor types with Ca310 selected, error standards with the AAPM TG18 acceptance
    /// figures for primary and secondary displays, reports under the working directory and
    /// auto-save on.
    /// </summary>
    public class SettingsAppService : ISettingsAppService
    {
        private readonly WEBQADAL _store;

        public SettingsAppService(WEBQADAL coreService)
        {
            _store = coreService ?? LoaclDbHepler.WEBQADAL;
            AllSettingsModel = _store.Get<AllSettings>() ?? CreateDefaults();
        }

        public AllSettings AllSettingsModel { get; }

        public void Save()
        {
            _store.Set(AllSettingsModel);
        }

        private static AllSettings CreateDefaults()
        {
            // TG18: Lmax at least 170 (primary) or 100 (secondary) cd/m2, contrast response within
            // 10 % or 20 % of the GSDF, luminance non-uniformity 2(Lmax-Lmin)/(Lmax+Lmin) at most
            // 30 %; its colour tolerance of 0.01 (u'v') is taken as the xy distance.
            var standards = new List<QaErrorStandard>
            {
                new QaErrorStandard { Name = "AAPM TG18 Primary", MinLmax = 170, MaxGsdfErrorRate = 10, MaxUniformityErrorRate = 0.30, MaxColorDeviation = 0.01 },
                new QaErrorStandard { Name = "AAPM TG18 Secondary", MinLmax = 100, MaxGsdfErrorRate = 20, MaxUniformityErrorRate = 0.30, MaxColorDeviation = 0.01 },
            };
            var sensors = Enum.GetNames(typeof(SensorHelper.SensorType)).Select(n => new QaSensorType { Name = n }).ToList();
            var settings = new AllSettings();
            settings.HistorySaveSettings.Path = Path.Combine(Environment.CurrentDirectory, "Reports");
            settings.HistorySaveSettings.IsAutoSave = true;
            settings.QaStandardSettings.QaErrorStandards = standards;
            settings.QaStandardSettings.QaErrorStandard = standards[0];
            settings.QaStandardSettings.QaSensorTypes = sensors;
            settings.QaStandardSettings.QaSensorType = sensors.First(s => s.Name == nameof(SensorHelper.SensorType.Ca310));
            return settings;
        }
    }
}
