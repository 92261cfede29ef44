// Stand-in for UIShell.OSGi.IBundle: a loaded bundle and its context.
namespace UIShell.OSGi
{
    public interface IBundle
    {
        IBundleContext Context { get; }
    }
}
