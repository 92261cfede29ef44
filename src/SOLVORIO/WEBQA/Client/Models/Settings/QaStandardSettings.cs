/*
 * Lists of error standards and sensor types, each with a current pick. The lists start empty, but
 * the picks start null, and nothing here ties a pick to its list.
 */
using SOLVORIO.WEBQA.Client.Models.QaStandard;
using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.Models.Settings
{
    public class QaStandardSettings
    {
        public QaErrorStandard QaErrorStandard { get; set; }
        public List<QaErrorStandard> QaErrorStandards { get; set; } = new List<QaErrorStandard>();
        public QaSensorType QaSensorType { get; set; }
        public List<QaSensorType> QaSensorTypes { get; set; } = new List<QaSensorType>();
    }
}
