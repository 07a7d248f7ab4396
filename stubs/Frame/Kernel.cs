// Stand-in for the configuration frame's kernel: the domain id, the elements it provides by id
// and its services manager.
using System.Collections.Generic;
using ArchitectureLayer.Services;

namespace ArchitectureLayer.Architecture
{
    public interface IKernel
    {
        string DomainId { get; }

        ServicesManager ServicesManager { get; }

        ElementsProvider ElementsProvider { get; }
    }

    public class Kernel : IKernel
    {
        public Kernel(string domainId)
        {
            DomainId = domainId;
            ServicesManager = new ServicesManager();
            ElementsProvider = new ElementsProvider();
        }

        public string DomainId { get; private set; }

        public ServicesManager ServicesManager { get; private set; }

        public ElementsProvider ElementsProvider { get; private set; }
    }

    /// <summary>
    /// The kernel's elements, by id.
    /// </summary>
    public class ElementsProvider
    {
        private readonly Dictionary<string, object> elements = new Dictionary<string, object>();

        public void AddElement(string id, object element)
        {
            elements[id] = element;
        }

        /// <summary>
        /// The element with that id, or null when there is none of type T.
        /// </summary>
        public T GetElement<T>(string id) where T : class
        {
            object element;
            return elements.TryGetValue(id, out element) ? element as T : null;
        }
    }
}
