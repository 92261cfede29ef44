/*
 * A name and value pair for a history action-type choice.
 */
namespace SOLVORIO.WEBQA.Client.ViewModels.History
{
    internal class ActionTypeSelection
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
