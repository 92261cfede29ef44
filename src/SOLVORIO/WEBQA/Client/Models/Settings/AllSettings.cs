/*
 * Bundles the three settings groups. Each group starts as a new default object, so none is null on
 * a fresh instance.
 */
namespace SOLVORIO.WEBQA.Client.Models.Settings
{
    public class AllSettings
    {
        public HistorySaveSettings HistorySaveSettings { get; set; } = new HistorySaveSettings();
        public EmailNotifierSettings EmailNotifierSettings { get; set; } = new EmailNotifierSettings();
        public QaStandardSettings QaStandardSettings { get; set; } = new QaStandardSettings();
    }
}
