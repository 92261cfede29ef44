// Stand-in for the host's SOLVORIO.CommInterface.LanguageEnum: the two languages the host sets, under the
// spellings the bundle's pages use.
namespace SOLVORIO.CommInterface
{
    public enum LanguageEnum
    {
        Chinese = 0,
        CN = 0,
        cn = 0,
        zhCN = 0,
        中文简体 = 0,
        English = 1,
        Other = 1,
        en = 1,
        enUS = 1,
    }
}
