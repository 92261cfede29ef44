using SOLVORIO.WEBQA.Client.Models;

namespace SOLVORIO.WEBQA.Client
{
    public class ExecutionStatus
    {
        /// <summary>
        /// Current test situation text
        /// </summary>
        public string CurrentStatus { get; set; }

        /// <summary>
        /// All test items selected by the user and the test items currently performed
        /// </summary>
        public ActionType ActionType { get; set; }

        /// <summary>
        /// Print log information of each test step
        /// </summary>
        public string PrintMessage { get; set; }
        /// <summary>
        /// Untyped like the one on ExcutingStatus; readers must know the concrete type the writer
        /// stores.
        /// </summary>
        public object CheckProgress { get; set; }
    }
}
