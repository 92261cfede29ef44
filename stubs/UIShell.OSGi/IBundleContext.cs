// Stand-in for UIShell.OSGi.IBundleContext: the service registry a bundle shares with its host.
using System.Collections.Generic;

namespace UIShell.OSGi
{
    public interface IBundleContext
    {
        IBundle Bundle { get; }

        void AddService<T>(T serviceInstance);

        List<T> GetService<T>();
    }
}
