/*
 * Checks each request the panel answers, using a fresh PanelHost per test so that no parameter
 * values or events carry over between tests. Each test sends set, get or perform requests by id,
 * then checks the answer, the raw values left in the parameter model and the HMI events recorded.
 * Numeric values are shown with one decimal and stored as scaled integers: "5.0" is written as 50
 * and "12.5" as 125. S101, S201 and S301 hold ACC's value for sets 1, 2 and 3, so 100 in S201
 * shows as "10.0 s".
 */
using System.Collections.Generic;
using System.Linq;
using ATV71SketchviewCommon;
using Xunit;

namespace ATV71SketchviewModel.Tests
{
    /// <summary>
    /// One test for each thing the panel does for its frame, through the presenter.
    /// </summary>
    public class PanelTests
    {
        private const string AccSet2 = "accSketchviewUserControl_SwitchingParameter_Set2";

        [Fact]
        public void StartThePanel()
        {
            PanelHost host = new PanelHost();

            Assert.True(host.PresenterInitialized);
            Assert.True(host.Initialized);
            // Initialization sends exactly one highlight, for Set1.
            Assert.Equal(new object[] { ParameterSet.Set1 }, host.Sent("HighlightActiveParameterSet"));
            // The long label combines code and label, while the title control, which has no
            // parameter code, keeps its own text.
            Assert.Equal("ACC Acceleration ramp", host.Acc.LongLabel);
            Assert.Equal("Ramps", host.Controls["titleSketchviewUserControl"].LongLabel);
            Assert.Equal(new[] { "STD", "FVC", "UF2" }, host.Controls["cttSketchviewUserControl"].EnumItems);

            // Without the ActiveSet attribute, initialization still succeeds but highlights
            // nothing.
            PanelHost withoutActiveSet = new PanelHost(withActiveSet: false);
            Assert.True(withoutActiveSet.Initialized);
            Assert.Empty(withoutActiveSet.Sent("HighlightActiveParameterSet"));
        }

        [Fact]
        public void ReadAParameter()
        {
            PanelHost host = new PanelHost();

            // Current and default values carry the unit; the edit mode, minimum and maximum values
            // do not.
            Assert.Equal("3.0 s", host.Result("GetCurrentValue", host.Acc));
            Assert.Equal("3.0 s", host.Result("GetDefaultValue", host.Acc));
            Assert.Equal("Acceleration", host.Result("GetShortLabel", host.Acc));
            Assert.Equal("0.0", host.Result("GetMinimumEditModeValue", host.Acc));
            Assert.Equal("999.9", host.Result("GetMaximumEditModeValue", host.Acc));
            Assert.Equal("3.0", host.Result("GetEditModeValue", host.Acc));
        }

        [Fact]
        public void StepAValue()
        {
            PanelHost host = new PanelHost();

            // The decrement gives 2.9, not 3.0, so stepping only returns the neighbouring value
            // and leaves the stored 3.0 unchanged.
            Assert.Equal("3.1", host.Result("GetIncrementedEditModeValue", host.Acc));
            Assert.Equal("2.9", host.Result("GetDecrementedEditModeValue", host.Acc));
        }

        [Fact]
        public void TranslateAnEnumeration()
        {
            PanelHost host = new PanelHost();

            // Both directions answer with strings: a label gives its code and a code gives its
            // label.
            Assert.Equal("1", host.Result("GetCodeOfEnumeration", PanelHost.Control("CTT", ValueControlType.ComboBox, "FVC")));
            Assert.Equal("UF2", host.Result("GetDisplayedValueOfCode", PanelHost.Control("CTT", ValueControlType.ComboBox, "2")));
        }

        [Fact]
        public void WriteAValue()
        {
            PanelHost host = new PanelHost();

            // The arguments are the control holding the edit text, plus a flag.
            var response = host.Perform("WriteEditModeValue", new object[] { PanelHost.Control("ACC", ValueControlType.NumericBox, "5.0"), false });

            Assert.True(response.Success);
            Assert.Equal("5.0 s", response.Result);
            // 5.0 with one decimal is stored as 50, and writing clears the RAM "editing" flag.
            Assert.Equal(50L, host.Attribute("RAM", "ACC").AsObject());
            Assert.False(host.Attribute("RAM", "ACC", "editing").AsBoolean());
        }

        [Fact]
        public void MarkAndRestoreTheValidationState()
        {
            PanelHost host = new PanelHost();

            // Marking with true sets the RAM "editing" flag, and restoring clears it again.
            Assert.True(host.Set("MarkParameterValidatedStatusChanged", new object[] { host.Acc, true }).Success);
            Assert.True(host.Attribute("RAM", "ACC", "editing").AsBoolean());
            Assert.True(host.Set("RestorePreviouslyValidatedNumericValue", host.Acc).Success);
            Assert.False(host.Attribute("RAM", "ACC", "editing").AsBoolean());
        }

        [Fact]
        public void GetTheSafetyMessage()
        {
            PanelHost host = new PanelHost();

            // The message is [code, two texts, array of three texts].
            object[] message = (object[])host.Result("GetSafetyMessage", host.Controls["tunSketchviewUserControl"]);

            Assert.Equal("TUN", message[0]);
            Assert.StartsWith("Make sure nobody", (string)message[1]);
            Assert.StartsWith("During auto-tuning", (string)message[2]);
            Assert.Equal(new object[] { "Failure to follow these instructions can result in death, serious injury or equipment damage.", "Unexpected motor movement", "Warning" }, (object[])message[3]);
        }

        [Fact]
        public void ExecuteTheAutotune()
        {
            Assert.Equal(true, new PanelHost().Get("ExecuteAutotune"));
        }

        [Fact]
        public void ListAndFindTheSettingParameters()
        {
            PanelHost host = new PanelHost();

            // Entries read "code : label", and the address lookup works both ways: AD01's 9001 is
            // ACC's address, returned as an int.
            Assert.Equal(new[] { "ACC : Acceleration", "DEC : Deceleration", "HSP : High speed" }, (IList<string>)host.Get("GetSupportedSettingParameters"));
            Assert.Equal("ACC : Acceleration", host.Result("GetAssignedParameterText", 9001));
            Assert.Equal(9001, host.Result("GetAssignedParameterAddress", "ACC"));
        }

        [Fact]
        public void SwitchAParameterBetweenSets()
        {
            PanelHost host = new PanelHost();

            // The new control's id is the ACC id plus "_SwitchingParameter", its label has no
            // code, and its value is set 2's: S201's 100 shows as "10.0 s".
            SketchviewControlInfo added = (SketchviewControlInfo)host.Result("AddSwitchingParameter", new object[] { "ACC", ParameterSet.Set2 });
            Assert.Equal("accSketchviewUserControl_SwitchingParameter", added.Id);
            Assert.Equal("Acceleration ramp", added.LongLabel);
            Assert.Equal("10.0 s", added.Value);

            SketchviewControlInfo set3 = PanelHost.Control("ACC", ValueControlType.TextBox, "", "accSketchviewUserControl_SwitchingParameter_Set3");
            // The id suffix selects the set: "_Set3" reads S301's 150 as "15.0".
            Assert.Equal("15.0", host.Result("GetEditModeValue", set3));

            SketchviewControlInfo set2 = PanelHost.Control("ACC", ValueControlType.TextBox, "12.5", AccSet2);
            // Writing 12.5 to set 2 returns the displayed value and stores 125 in S201.
            Assert.Equal("12.5 s", host.Result("WriteEditModeValue", new object[] { set2, true }));
            Assert.Equal(125L, host.Attribute("RAM", "S201").AsObject());

            // An out-of-range entry, and one past an int, put the set value back in the switching configuration.
            foreach (string rejected in new[] { "1200.0", "300000000.0" })
            {
                Assert.Equal("12.5 s", host.Result("WriteEditModeValue", new object[] { PanelHost.Control("ACC", ValueControlType.TextBox, rejected, AccSet2), true }));
                Assert.Equal(125L, host.Attribute("SwitchingEnumParameters", "ACC_SwitchingParameter").AsObject());
            }

            // A second removal returns false because ACC is no longer switched.
            Assert.Equal(true, host.Result("RemoveSwitchingParameter", "ACC"));
            Assert.Equal(false, host.Result("RemoveSwitchingParameter", "ACC"));
        }

        [Fact]
        public void PushTheCurrentValueIntoTheSetsOfAUserAddedAssignment()
        {
            PanelHost host = new PanelHost();

            // Adding the same assignment twice returns false the second time.
            Assert.Equal(true, host.Result("AddUserSwitchingParameter", "AD01"));
            Assert.Equal(false, host.Result("AddUserSwitchingParameter", "AD01"));
            foreach (ParameterSet set in new[] { ParameterSet.Set1, ParameterSet.Set2, ParameterSet.Set3 })
            {
                Assert.Equal("3.0 s", ((SketchviewControlInfo)host.Result("AddSwitchingParameter", new object[] { "ACC", set })).Value);
            }

            // ACC's current 3.0 replaced the initial 50, 100 and 150 in all three sets with 30.
            Assert.Equal(new object[] { 30L, 30L, 30L }, new[] { "S101", "S201", "S301" }.Select(id => host.Attribute("RAM", id).AsObject()));
        }

        [Fact]
        public void LinkedChangesReachTheHmi()
        {
            PanelHost host = new PanelHost();

            // Each of the three changes sends one SetControlValue carrying the same Acc instance.
            host.Attribute("RAM", "ACC").ChangeFromDisplayedString(this, "5.0");
            host.Attribute("RAM", "ACC", "readonly").ChangeFrom(this, true);
            host.Attribute("RAM", "ACC", "DecimalNb").ChangeFrom(this, 2);

            List<SketchviewControlInfo> sent = host.ControlsSent();
            Assert.All(sent, control => Assert.Same(host.Acc, control));
            Assert.Equal(3, sent.Count);
            // The 50 stored from "5.0" is shown with two decimals once DecimalNb becomes 2, giving
            // "0.50 s". readonly true disables the control.
            Assert.Equal("0.50 s", host.Acc.Value);
            Assert.False(host.Acc.ValueControlEnabled);
        }

        [Fact]
        public void DriveStateReachesTheHmi()
        {
            PanelHost host = new PanelHost();

            host.State("DriveState", "AutotuneEnabled").ChangeFrom(this, true);
            host.State("DriveState", "PR2Activation").ChangeFrom(this, true);
            host.State("DriveState", "PR4Activation").ChangeFrom(this, true);
            host.State("DriveState", "MotorRunning").ChangeFrom(this, true);
            host.State("ParameterSwitchingSet", "ActiveSet").ChangeFrom(this, 2);

            // Five changes give six events after the startup highlight: PR4Activated appears
            // twice, first false and then true, and ActiveSet 2 highlights Set2.
            Assert.Equal(new[] { "HighlightActiveParameterSet", "SetAutotuneEnabled", "PR2Activated", "PR4Activated", "PR4Activated", "StartTrace", "HighlightActiveParameterSet" },
                host.Events.Select(eventInfo => eventInfo.InfoId));
            Assert.Equal(ParameterSet.Set2, host.Events.Last().Value);
            Assert.Equal(new object[] { true, true, false, true, true }, host.Events.Skip(1).Take(5).Select(eventInfo => eventInfo.Value));
        }

        [Fact]
        public void TearDownStopsTheEvents()
        {
            PanelHost host = new PanelHost();

            // After UnregisterLinker and Unload, none of the five changes raises an event, so only
            // the startup highlight remains.
            host.Perform("UnregisterLinker", null);
            host.Presenter.Unload();
            host.Attribute("RAM", "ACC").ChangeFrom(this, 70);
            host.State("DriveState", "AutotuneEnabled").ChangeFrom(this, true);
            host.State("DriveState", "ForcedLocal").ChangeFrom(this, true);
            host.State("DriveState", "PR2Activation").ChangeFrom(this, true);
            host.State("ParameterSwitchingSet", "ActiveSet").ChangeFrom(this, 3);

            Assert.Single(host.Events);
        }
    }
}
