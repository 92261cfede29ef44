/*
 * A rectangle on a pattern, given by position PointX, PointY and size PointWidth, PointHeight,
 * with two descriptions and its own pass flag.
 */
namespace SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckVision
{
    public class QaArea
    {
        public int Id { get; set; }
        public int PointX { get; set; }
        public int PointY { get; set; }
        public int PointWidth { get; set; }
        public int PointHeight { get; set; }
        public string Description { get; set; }
        public string DescriptionPDF { get; set; }
        public bool IsPassed { get; set; }
    }
}
