/*
 * Builds what the presenter needs from its host and drives it from tests. It creates a kernel for
 * the "ATV71" domain and loads the device description into a parameter manager brick. It registers
 * the parameter manager services and, optionally, the parameter model and a drive brick, then
 * initializes the presenter and sends it an "Initialize" request with eight controls. A handler
 * added before initialization appends every HMI event to Events, which Sent and ControlsSent
 * filter. The remaining helpers wrap the set, get and perform requests and reach attributes
 * through the port's path format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ArchitectureLayer.Architecture;
using ATV71SketchviewCommon;
using ATV71SketchviewModel;
using DD.SysDev.Architecture;
using ParametersManager;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using UIMessagesLibrary.UISpecificMessages;

namespace ATV71SketchviewModel.Tests
{
    /// <summary>
    /// The frame's side, as the example joins it: the stand-in kernel, parameter manager and drive,
    /// the presenter initialized with a few controls, and the HMI events it sent.
    /// </summary>
    internal sealed class PanelHost
    {
        public PanelHost(bool withParameterModel = true, bool withDevice = true, bool withActiveSet = true)
        {
            Kernel kernel = new Kernel("ATV71");
            // The loader stamps this id as PMId on every element, and the same id registers the
            // brick at 612, so the elements and the registration share one id.
            string parameterModelId = kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
            // The file is read from the test output folder, so DeviceDescription.json has to be
            // copied there; the loader skips comments in it.
            ParametersManager = DeviceDescriptionLoader.Load(Path.Combine(AppContext.BaseDirectory, "DeviceDescription.json"), parameterModelId);
            // The attribute is removed before the brick is registered and the presenter
            // initialized, so initialization never sees it; StartThePanel expects no
            // HighlightActiveParameterSet event then.
            if (!withActiveSet)
            {
                ((Parameter)State("ParameterSwitchingSet", "ActiveSet").Parent).Attributes.Remove("ActiveSet");
            }

            if (withParameterModel)
            {
                kernel.ElementsProvider.AddElement(parameterModelId, ParametersManager);
            }

            // This is registered whatever the flags are; Execute gets [service type, attribute,
            // text].
            kernel.ServicesManager.RegisterInternalService(ParametersManagerServices.ServiceId, ParametersManagerServices.Execute);
            if (withDevice)
            {
                // The drive brick is registered under the domain id plus "#SystemDeviceModule",
                // which is also the prefix of the parameter model id.
                Device = new DeviceBrick(kernel);
                kernel.ElementsProvider.AddElement(kernel.DomainId + "#SystemDeviceModule", Device);
            }

            Presenter.SetKernel(kernel);
            // The handler is subscribed before InitializePresenter and the Initialize request, so
            // events raised during startup are recorded too.
            Presenter.HMIEventOccured += Events.Add;
            PresenterInitialized = Presenter.InitializePresenter("ATV71Sketchview");
            // Ids come from Control, for example "ACC" → "accSketchviewUserControl", which Acc
            // looks up. S101–S301 carry raw integers and AD01 an address. The title control has an
            // empty parameter code. ToDictionary throws on a repeated id.
            Controls = new[]
            {
                Control("ACC", ValueControlType.NumericBox, "3.0 s"),
                Control("CTT", ValueControlType.ComboBox, "STD"),
                Control("TUN", ValueControlType.AutoTuneComboBox, "NO"),
                Control("AD01", ValueControlType.NumericBox, 9001),
                Control("S101", ValueControlType.NumericBox, 50),
                Control("S201", ValueControlType.NumericBox, 100),
                Control("S301", ValueControlType.NumericBox, 150),
                new SketchviewControlInfo { Id = "titleSketchviewUserControl", ParameterCode = "", Value = "Ramps", LongLabel = "Ramps" }
            }.ToDictionary(control => control.Id);
            // The dictionary itself is the request value, and the tests see its instances updated
            // later (LinkedChangesReachTheHmi asserts Same(host.Acc, control)).
            Initialized = Set("Initialize", Controls).Success;
        }

        public ATV71SketchviewBusinessPresenter Presenter { get; } = new ATV71SketchviewBusinessPresenter();

        public ParametersManagerBrick ParametersManager { get; }

        public DeviceBrick Device { get; }

        public List<EventInfo> Events { get; } = new List<EventInfo>();

        public Dictionary<string, SketchviewControlInfo> Controls { get; }

        public bool PresenterInitialized { get; }

        public bool Initialized { get; }

        public SketchviewControlInfo Acc
        {
            get { return Controls["accSketchviewUserControl"]; }
        }

        /// <summary>
        /// Callers pass an explicit id for switching controls, such as
        /// "accSketchviewUserControl_SwitchingParameter_Set2".
        /// </summary>
        public static SketchviewControlInfo Control(string parameterCode, ValueControlType type, object value, string id = null)
        {
            return new SketchviewControlInfo
            {
                Id = id ?? parameterCode.ToLowerInvariant() + "SketchviewUserControl",
                ParameterCode = parameterCode,
                Value = value,
                ValueControlType = type
            };
        }

        public SetInfoRsp Set(string infoId, object value)
        {
            // The cast throws InvalidCastException if the presenter answers with another response
            // type; the same holds for Get and Perform.
            return (SetInfoRsp)Presenter.TreatCurrentRequest(new SetInfoRqst { InfoId = infoId, Value = value });
        }

        public object Get(string infoId)
        {
            return ((GetInfoRsp)Presenter.TreatCurrentRequest(new GetInfoRqst { InfoId = infoId })).Value;
        }

        public PerformActionRspExt Perform(string actionId, object arguments)
        {
            return (PerformActionRspExt)Presenter.TreatCurrentRequest(new PerformActionRqst { ActionId = actionId, Arguments = arguments });
        }

        public object Result(string actionId, object arguments)
        {
            return Perform(actionId, arguments).Result;
        }

        public IAttribute Attribute(string configuration, string parameter, string attribute = "Value")
        {
            // For example, ("RAM", "ACC") gives "MDL#Device|CFG#RAM|PRM#ACC|ATB#Value". The port
            // keeps the text after '#' in each part and returns null if any level is not found.
            return ParametersManager.parameterManagerPort.GetAttribute(
                string.Format("MDL#Device|CFG#{0}|PRM#{1}|ATB#{2}", configuration, parameter, attribute));
        }

        public IAttribute State(string parameter, string attribute)
        {
            return ParametersManager.parameterManagerPort.GetAttribute(
                string.Format("MDL#Environment|CFG#SketchviewStates|PRM#{0}|ATB#{1}", parameter, attribute));
        }

        /// <summary>
        /// Drive online (synchronized) on the given stored configuration, such as "CNF1".
        /// </summary>
        public void GoOnline(string configuration)
        {
            State("DriveState", "Synchronized").ChangeFromDisplayedString(this, "YES");
            State("DriveState", "ActiveConfiguration").ChangeFromDisplayedString(this, configuration);
        }

        /// <summary>
        /// The values of the events with that id, from the event index on.
        /// </summary>
        public List<object> Sent(string infoId, int from = 0)
        {
            // from is an index into all events, not a count of matching ones: Sent("X", 3) ignores
            // the first three events of any id.
            return Events.Skip(from).Where(eventInfo => eventInfo.InfoId == infoId).Select(eventInfo => eventInfo.Value).ToList();
        }

        public List<SketchviewControlInfo> ControlsSent(int from = 0)
        {
            // This throws if a SetControlValue event carries anything other than a
            // SketchviewControlInfo.
            return Sent("SetControlValue", from).Cast<SketchviewControlInfo>().ToList();
        }
    }
}
