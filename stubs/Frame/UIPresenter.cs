// Stand-in for the configuration frame's presenter base classes: the frame hands a presenter its
// kernel, sends it requests and linked-data notifications, and passes its HMI events on.
using System;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.UIPresenter.ModelLinking;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace GUILibraryInterfaces.UIPresenter
{
    /// <summary>
    /// Base of a panel's presenter as the frame sees it.
    /// </summary>
    public abstract class UIPresenter
    {
        protected string panelId;

        protected IKernel kernel;

        /// <summary>
        /// Raised for each event the presenter sends to its panel's display.
        /// </summary>
        public event Action<EventInfo> HMIEventOccured;

        /// <summary>
        /// Links the presenter's objects to parameter manager attributes. Set with the kernel.
        /// </summary>
        protected Linker Linker { get; private set; }

        /// <summary>
        /// The frame hands the presenter its kernel before it initializes it.
        /// </summary>
        public void SetKernel(IKernel kernel)
        {
            this.kernel = kernel;
            Linker = new Linker(kernel, this);
        }

        public abstract UiResponseMessage TreatCurrentRequest(UiRequestMessage request);

        public abstract bool InitializePresenter(string panelId);

        public abstract bool ReleasePresenter();

        public abstract void NotificationLinkedDataHasChanged(object objectId, object newValue);

        /// <summary>
        /// Called before the frame drops the presenter; the frame itself has nothing to release.
        /// </summary>
        public virtual void Unload()
        {
        }

        /// <summary>
        /// Passes an event to the panel's display.
        /// </summary>
        public void NotifyHMIEventOccured(EventInfo eventInfo)
        {
            if (HMIEventOccured != null)
            {
                HMIEventOccured(eventInfo);
            }
        }
    }
}

namespace FunctionsManager
{
    /// <summary>
    /// Base of the presenters of the frame's function panels.
    /// </summary>
    public abstract class FunctionalBusinessPresenter : GUILibraryInterfaces.UIPresenter.UIPresenter
    {
    }
}
