/*
 * A vision-check pattern with its image path and size, a pass flag and the QaArea rectangles it
 * holds.
 */
using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.Models.QaBusiness.CheckVision
{
    public class CheckPattern
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string PatternPath { get; set; }
        public int PatternWidth { get; set; }
        public int PatternHeight { get; set; }
        public string Description { get; set; }
        public bool IsPassed { get; set; }
        /// <summary>
        /// This list has no initializer, so it stays null until it is set.
        /// </summary>
        public List<QaArea> QaAreas { get; set; }
    }
}
