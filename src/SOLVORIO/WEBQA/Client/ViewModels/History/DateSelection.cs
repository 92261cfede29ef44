/*
 * A name and value pair for a history date choice.
 */
namespace SOLVORIO.WEBQA.Client.ViewModels.History
{
    internal class DateSelection
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
