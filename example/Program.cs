using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ArchitectureLayer.Architecture;
using ATV71SketchviewCommon;
using ATV71SketchviewModel;
using DD.SysDev.Architecture;
using KernelInterfaces.Techno;
using ParametersManager;
using ParametersManager.Architecture;
using ParametersManager.Services;
using UIMessagesLibrary.UISpecificMessages;

namespace Example
{
    /// <summary>
    /// The host's part: loads the device description into the parameter manager stand-in, makes
    /// the kernel and the device stand-in, then drives the panel's presenter as the frame does and
    /// prints each answer and each HMI event.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Kernel kernel = new Kernel("ATV71");
            // Linker splits a "PMId|Path" link at the first '|' and looks up the PMId among the
            // elements, so the brick must be registered under exactly this id.
            string parameterModelId = kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
            ParametersManagerBrick parametersManager = DeviceDescriptionLoader.Load(
                Path.Combine(AppContext.BaseDirectory, "DeviceDescription.json"), parameterModelId);
            kernel.ElementsProvider.AddElement(parameterModelId, parametersManager);
            kernel.ServicesManager.RegisterInternalService(ParametersManagerServices.ServiceId, ParametersManagerServices.Execute);
            // The DeviceBrick constructor registers "WriteSynchronizedParameter" and
            // "AutotuneLauncher" with this kernel's services manager.
            kernel.ElementsProvider.AddElement(kernel.DomainId + "#SystemDeviceModule", new DeviceBrick(kernel));

            ATV71SketchviewBusinessPresenter presenter = new ATV71SketchviewBusinessPresenter();
            // SetKernel must come before InitializePresenter because it stores the kernel and
            // creates the presenter's Linker.
            presenter.SetKernel(kernel);
            // Subscribing before initialization means events raised during InitializePresenter are
            // printed too.
            presenter.HMIEventOccured += eventInfo => Console.WriteLine("  HMI {0}: {1}", eventInfo.InfoId, Describe(eventInfo.Value));
            Console.WriteLine("InitializePresenter: {0}", presenter.InitializePresenter("ATV71Sketchview"));

            SketchviewControlInfo acc = Control("ACC", ValueControlType.NumericBox, "3.0 s");
            // ToDictionary throws on duplicate ids. S101, S201 and S301 are the set controls of
            // AD01; for example, BuildSxyzControlName(Set2, "ad01SketchviewUserControl") gives
            // "s201SketchviewUserControl".
            Dictionary<string, SketchviewControlInfo> controls = new[]
            {
                acc,
                Control("CTT", ValueControlType.ComboBox, "STD"),
                Control("AD01", ValueControlType.NumericBox, 9001),
                Control("S101", ValueControlType.NumericBox, 50),
                Control("S201", ValueControlType.NumericBox, 100),
                Control("S301", ValueControlType.NumericBox, 150),
                new SketchviewControlInfo { Id = "titleSketchviewUserControl", ParameterCode = "", Value = "Ramps", ValueControlType = ValueControlType.Label }
            }.ToDictionary(control => control.Id);
            Send(presenter, new SetInfoRqst { InfoId = "Initialize", Value = controls });
            Console.WriteLine("  long labels: {0}; CTT items: {1}", acc.LongLabel, Describe(controls["cttSketchviewUserControl"].EnumItems));

            Send(presenter, new PerformActionRqst { ActionId = "GetCurrentValue", Arguments = acc });
            Send(presenter, new PerformActionRqst { ActionId = "GetIncrementedEditModeValue", Arguments = acc });
            Send(presenter, new PerformActionRqst
            {
                ActionId = "WriteEditModeValue",
                Arguments = new object[] { new SketchviewControlInfo { Id = acc.Id, ParameterCode = "ACC", Value = "5.0", ValueControlType = ValueControlType.NumericBox }, false }
            });
            Send(presenter, new GetInfoRqst { InfoId = "GetSupportedSettingParameters" });
            Send(presenter, new PerformActionRqst { ActionId = "AddSwitchingParameter", Arguments = new object[] { "ACC", ParameterSet.Set2 } });
            // This id is Utilities.BuildSketchviewControlName("ACC", "_SwitchingParameter")
            // followed by "_Set2".
            Send(presenter, new PerformActionRqst
            {
                ActionId = "WriteEditModeValue",
                Arguments = new object[] { new SketchviewControlInfo { Id = "accSketchviewUserControl_SwitchingParameter_Set2", ParameterCode = "ACC", Value = "12.5", ValueControlType = ValueControlType.TextBox }, true }
            });

            Console.WriteLine("The drive assigns LI3 to PS2:");
            // The attribute is changed here as the drive would change it. ValueChanged fires only
            // if the value actually changes, and Linker forwards it to the presenter only when
            // that attribute is linked.
            parametersManager.parameterManagerPort.GetAttribute("MDL#Device|CFG#RAM|PRM#PS2|ATB#Value").ChangeFromDisplayedString(null, "LI3");

            Console.WriteLine("ReleasePresenter: {0}", presenter.ReleasePresenter());
            presenter.Unload();
        }

        private static SketchviewControlInfo Control(string parameterCode, ValueControlType type, object value)
        {
            return new SketchviewControlInfo
            {
                Id = parameterCode.ToLowerInvariant() + "SketchviewUserControl",
                ParameterCode = parameterCode,
                Value = value,
                ValueControlType = type
            };
        }

        private static void Send(ATV71SketchviewBusinessPresenter presenter, UiRequestMessage request)
        {
            // The request must be a SetInfoRqst, a GetInfoRqst or a PerformActionRqst; any other
            // kind fails the cast.
            Console.WriteLine("{0} {1}", request.GetType().Name, Describe(
                (request as SetInfoRqst)?.InfoId ?? (request as GetInfoRqst)?.InfoId ?? ((PerformActionRqst)request).ActionId));
            UiResponseMessage response = presenter.TreatCurrentRequest(request);
            SetInfoRsp setInfoResponse = response as SetInfoRsp;
            GetInfoRsp getInfoResponse = response as GetInfoRsp;
            // Any answer that is neither a SetInfoRsp nor a GetInfoRsp is read as a
            // PerformActionRspExt.
            PerformActionRspExt actionResponse = response as PerformActionRspExt;
            if (setInfoResponse != null)
            {
                Console.WriteLine("  -> Success {0}", setInfoResponse.Success);
            }
            else if (getInfoResponse != null)
            {
                Console.WriteLine("  -> {0}", Describe(getInfoResponse.Value));
            }
            else
            {
                Console.WriteLine("  -> Success {0}, Result {1}", actionResponse.Success, Describe(actionResponse.Result));
            }
        }

        /// <summary>
        /// Formats values recursively: a control shows its id, code, value, label and editability,
        /// a collection becomes "[a, b]", null becomes "null", and anything else is quoted.
        /// </summary>
        private static string Describe(object value)
        {
            SketchviewControlInfo control = value as SketchviewControlInfo;
            if (control != null)
            {
                return string.Format("{0} [{1}] = {2} ({3}, {4})", control.Id, control.ParameterCode, Describe(control.Value),
                    control.LongLabel, control.ValueControlEnabled ? "enabled" : "disabled");
            }

            IEnumerable items = value as IEnumerable;
            // A string is itself IEnumerable, so it is excluded here; otherwise it would print as
            // a list of characters.
            if (items != null && !(value is string))
            {
                return "[" + string.Join(", ", items.Cast<object>().Select(Describe)) + "]";
            }

            return value == null ? "null" : "\"" + value + "\"";
        }
    }
}
