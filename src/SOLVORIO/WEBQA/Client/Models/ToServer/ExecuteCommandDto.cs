using System.Collections.Generic;

namespace SOLVORIO.WEBQA.Client.Models.ToServer
{
    public class ExecuteCommandDto
    {
        public List<UserLoginDto> SelectedUsers { get; set; } = new List<UserLoginDto>();
    }
}
