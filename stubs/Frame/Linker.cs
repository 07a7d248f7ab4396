// Stand-in for the configuration frame's Linker: forwards each change of a linked parameter
// manager attribute to the presenter that registered the link.
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace GUILibraryInterfaces.UIPresenter.ModelLinking
{
    public class Linker
    {
        private readonly IKernel kernel;
        private readonly UIPresenter presenter;
        private readonly Dictionary<object, KeyValuePair<IAttribute, ValueChangedEventHandler>> links =
            new Dictionary<object, KeyValuePair<IAttribute, ValueChangedEventHandler>>();

        public Linker(IKernel kernel, UIPresenter presenter)
        {
            this.kernel = kernel;
            this.presenter = presenter;
        }

        /// <summary>
        /// Links objectId to the attribute at "PMId|Path". Each later change of the attribute
        /// reaches the presenter with the attribute's raw value. A path that resolves to no
        /// attribute links nothing.
        /// </summary>
        public void RegisterLink(object objectId, string globalDataPath)
        {
            UnRegisterLink(objectId);
            int separator = globalDataPath.IndexOf('|');
            ParametersManagerBrick brick = separator < 0 ? null
                : kernel.ElementsProvider.GetElement<ParametersManagerBrick>(globalDataPath.Substring(0, separator));
            IAttribute attribute = brick == null ? null
                : brick.parameterManagerPort.GetAttribute(globalDataPath.Substring(separator + 1));
            if (attribute != null)
            {
                ValueChangedEventHandler handler = (sender, changed) =>
                    presenter.NotificationLinkedDataHasChanged(objectId, changed.AsObject());
                attribute.ValueChanged += handler;
                links[objectId] = new KeyValuePair<IAttribute, ValueChangedEventHandler>(attribute, handler);
            }
        }

        /// <summary>
        /// Stops forwarding the changes linked to objectId, if any.
        /// </summary>
        public void UnRegisterLink(object objectId)
        {
            KeyValuePair<IAttribute, ValueChangedEventHandler> link;
            if (links.TryGetValue(objectId, out link))
            {
                link.Key.ValueChanged -= link.Value;
                links.Remove(objectId);
            }
        }
    }
}
