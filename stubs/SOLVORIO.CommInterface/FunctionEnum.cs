// Stand-in for the host's SOLVORIO.CommInterface.FunctionEnum: the functions the host arbitrates, and its answer.
namespace SOLVORIO.CommInterface
{
    public enum FunctionEnum
    {
        Successed,
        Refused,
        CommWebQA,
    }
}
