// Stand-in for the configuration frame's services manager: runs the synchronous services
// registered under an id and tells which asynchronous ones are registered.
using System;
using System.Collections.Generic;

namespace ArchitectureLayer.Services
{
    /// <summary>
    /// Told by a service owner when an asynchronous service it launched has finished.
    /// </summary>
    public interface IAsynchronousServiceLauncher
    {
        void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result);
    }

    /// <summary>
    /// What offers services, such as a device.
    /// </summary>
    public interface IServiceOwner
    {
    }

    public class ServicesManager
    {
        private readonly Dictionary<string, Func<object[], object[]>> internalServices =
            new Dictionary<string, Func<object[], object[]>>();
        private readonly HashSet<string> asynchronousServices = new HashSet<string>();

        public void RegisterInternalService(string serviceId, Func<object[], object[]> service)
        {
            internalServices[serviceId] = service;
        }

        public void RegisterAsynchronousService(string serviceId)
        {
            asynchronousServices.Add(serviceId);
        }

        /// <summary>
        /// Runs the service registered under serviceId with the parameters; null when there is none.
        /// </summary>
        public object[] ExecuteInternalService(string serviceId, params object[] parameters)
        {
            Func<object[], object[]> service;
            return internalServices.TryGetValue(serviceId, out service) ? service(parameters) : null;
        }

        public bool AsynchronousServiceRegistered(string serviceId)
        {
            return asynchronousServices.Contains(serviceId);
        }
    }
}
