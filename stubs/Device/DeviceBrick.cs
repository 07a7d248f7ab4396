// Stand-in for the drive: offers the synchronous "WriteSynchronizedParameter" service, which keeps
// what it was given to write, and the asynchronous "AutotuneLauncher", which accepts and reports
// completion to its launcher. No drive is reached.
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

namespace DD.SysDev.Architecture
{
    public interface IDeviceBrick
    {
        IKernel Kernel { get; }

        bool SynchronousServiceExists(string serviceId);

        bool ExecuteAsynchronousDeviceService(string serviceId, IAsynchronousServiceLauncher launcher, object[] parameters);
    }

    public class DeviceBrick : IDeviceBrick, IServiceOwner
    {
        public const string WriteSynchronizedParameter = "WriteSynchronizedParameter";
        public const string AutotuneLauncher = "AutotuneLauncher";

        /// <summary>
        /// Registers the device's services with the kernel's services manager.
        /// </summary>
        public DeviceBrick(IKernel kernel)
        {
            Kernel = kernel;
            SynchronizedWrites = new List<object>();
            kernel.ServicesManager.RegisterInternalService(WriteSynchronizedParameter, WriteSynchronized);
            kernel.ServicesManager.RegisterAsynchronousService(AutotuneLauncher);
        }

        public IKernel Kernel { get; private set; }

        /// <summary>
        /// What "WriteSynchronizedParameter" was given to write, in order.
        /// </summary>
        public List<object> SynchronizedWrites { get; private set; }

        public bool SynchronousServiceExists(string serviceId)
        {
            return serviceId == WriteSynchronizedParameter;
        }

        public bool ExecuteAsynchronousDeviceService(string serviceId, IAsynchronousServiceLauncher launcher, object[] parameters)
        {
            if (serviceId != AutotuneLauncher)
            {
                return false;
            }

            launcher.NotifyAsynchronousServiceExecutionFinished(serviceId, this, new object[] { true });
            return true;
        }

        /// <summary>
        /// Parameters: this device, then the parameter to write.
        /// </summary>
        private object[] WriteSynchronized(object[] parameters)
        {
            SynchronizedWrites.Add(parameters[1]);
            return new object[] { true };
        }
    }
}
