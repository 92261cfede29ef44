/*
 * A name and value pair for a history monitor choice.
 */
namespace SOLVORIO.WEBQA.Client.ViewModels.History
{
    internal class MonitorSelection
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
