// Stand-in for UIShell.OSGi.IBundleActivator: the framework starts and stops a bundle through it.
namespace UIShell.OSGi
{
    public interface IBundleActivator
    {
        void Start(IBundleContext context);

        void Stop(IBundleContext context);
    }
}
