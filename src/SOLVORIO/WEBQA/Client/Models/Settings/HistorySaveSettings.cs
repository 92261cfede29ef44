/*
 * Holds a history save Path and a flag for automatic saving.
 */
namespace SOLVORIO.WEBQA.Client.Models.Settings
{
    public class HistorySaveSettings
    {
        public string Path { get; set; }
        public bool IsAutoSave { get; set; }
    }
}
