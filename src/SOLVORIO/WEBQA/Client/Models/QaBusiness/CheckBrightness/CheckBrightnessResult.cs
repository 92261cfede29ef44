/*
 * Brightness check result adding Lmax, kept as a string.
 */
namespace SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckBrightness
{
    public class CheckBrightnessResult : QaCheckResultBase
    {
        public string Lmax { get; set; }
    }
}
