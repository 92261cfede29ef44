// Stand-in for the host's SOLVORIO.CommInterface.ICommInterface: the host window's own service, which the
// bundle only looks up and keeps for its log.
namespace SOLVORIO.CommInterface
{
    public interface ICommInterface
    {
    }
}
