/*
 * Declares no members; all it exposes comes from ViewModelBase.
 */
namespace SOLVORIO.WEBQA.Client.ViewModels
{
    public class HistoryViewModel : ViewModelBase
    {
    }
}
