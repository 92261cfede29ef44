/*
 * Implements the language-setting interface by passing the requested language to
 * QA.Instance.ChangeLanguage.
 */
using SOLVORIO.CommInterface;

namespace DORVETOR
{
    public class LanguageSet : ILanguageSet
    {
        public void SetLanguage(LanguageEnum language)
        {
            QA.Instance.ChangeLanguage(language);
        }
    }
}
