// Stand-in for the host's SOLVORIO.CommInterface.IFunctionConflict: the host grants one function at a time.
namespace SOLVORIO.CommInterface
{
    public interface IFunctionConflict
    {
        FunctionEnum SetFunctionActived(FunctionEnum function, LanguageEnum language, bool showMessage, bool waitForRelease);

        void ReleaseFunctionActived(FunctionEnum function);
    }
}
