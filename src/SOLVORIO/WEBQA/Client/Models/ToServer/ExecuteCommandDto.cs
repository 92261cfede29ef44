using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.Models.ToServer
{
    public class ExecuteCommandDto
    {
        public List<UserLoginDto> SelectedUsers { get; set; } = new List<UserLoginDto>();

        /// <summary>The check to run, sent as an ActionType name or value.</summary>
        public ActionType ActionType { get; set; }
    }
}
