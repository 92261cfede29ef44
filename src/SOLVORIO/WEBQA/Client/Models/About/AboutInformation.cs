/*
 * WEBQADAL stores this single Key object under the collection named AboutInformation.
 */
namespace SOLVORIO.WEBQA.Client.Models.About
{
    public class AboutInformation
    {
        public string Key { get; set; }
    }
}
