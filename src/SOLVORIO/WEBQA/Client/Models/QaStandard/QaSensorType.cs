namespace SOLVORIO.WEBQA.Client.Models.QaStandard
{
    /// <summary>
    /// A selectable sensor; Name is a SensorHelper.SensorType member name.
    /// </summary>
    public class QaSensorType
    {
        public string Name { get; set; }
    }
}
