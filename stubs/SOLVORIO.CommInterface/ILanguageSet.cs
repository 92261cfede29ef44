// Stand-in for the host's SOLVORIO.CommInterface.ILanguageSet: the host sets the bundle's language through it.
namespace SOLVORIO.CommInterface
{
    public interface ILanguageSet
    {
        void SetLanguage(LanguageEnum language);
    }
}
