/*
 * Declares no members; AboutService implements it over the local store.
 */
namespace SOLVORIO.WEBQA.Client.Application.About
{
    public interface IAboutService
    {
    }
}
