namespace SOLVORIO.WEBQA.Client.Models.About
{
    public class AboutInformation
    {
        public int Id { get; set; }
        public string Key { get; set; }
    }
}
