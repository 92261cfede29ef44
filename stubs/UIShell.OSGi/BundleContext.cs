// Stand-in for the framework's own bundle and context: one bundle, and a list of services per type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UIShell.OSGi
{
    public class BundleContext : IBundleContext, IBundle
    {
        private readonly Dictionary<Type, List<object>> _services = new Dictionary<Type, List<object>>();

        public IBundle Bundle => this;

        public IBundleContext Context => this;

        public void AddService<T>(T serviceInstance)
        {
            lock (_services)
            {
                if (!_services.TryGetValue(typeof(T), out var list))
                {
                    _services[typeof(T)] = list = new List<object>();
                }
                list.Add(serviceInstance);
            }
        }

        public List<T> GetService<T>()
        {
            lock (_services)
            {
                return _services.TryGetValue(typeof(T), out var list) ? list.Cast<T>().ToList() : null;
            }
        }
    }
}
