// Stand-in for the host's SOLVORIO.CommInterface.LanguageEnum: the two languages the host sets.
namespace SOLVORIO.CommInterface
{
    public enum LanguageEnum
    {
        Chinese = 0,
        English = 1,
    }
}
