/*
 * Exercises the sketchview presenter through PanelHost, which invokes presenter operations by name
 * and keeps what the presenter sends back in its event list. Each test builds a fresh host, so no
 * state carries over between tests. Results are checked against attribute values in the RAM store
 * and the per-configuration stores, and against controls read back through ControlsSent. ACC
 * values are held in tenths, so a stored 30 is shown as "3.0 s". Tests that involve set values
 * first call AddSwitchingParameter, so that the switching control exists before anything is
 * written or changed.
 */
using System.Linq;
using ATV71SketchviewCommon;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes.Ranges;
using Xunit;

namespace ATV71SketchviewModel.Tests
{
    /// <summary>
    /// The rules, branches and error paths the jobs rest on, through the presenter.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Id of ACC's set-2 switching control, used both to build that control and to pick it out
        /// of the sent controls.
        /// </summary>
        private const string AccSet2 = "accSketchviewUserControl_SwitchingParameter_Set2";

        [Fact]
        public void Initialize_FailsWithoutControlsOrParameterModel()
        {
            // Initialize is given a bare control-name string instead of controls, and it reports
            // failure.
            Assert.False(new PanelHost().Set("Initialize", "accSketchviewUserControl").Success);

            // A host built without a parameter model never initializes and raises no events.
            PanelHost withoutModel = new PanelHost(withParameterModel: false);
            Assert.False(withoutModel.Initialized);
            Assert.Empty(withoutModel.Events);
        }

        [Fact]
        public void Reads_OfAMissingParameterOrOfANumericAsEnumerationAreEmpty()
        {
            PanelHost host = new PanelHost();
            // "XYZ" names no parameter, so every read of it below returns an empty string rather
            // than failing.
            SketchviewControlInfo missing = PanelHost.Control("XYZ", ValueControlType.NumericBox, "1");

            Assert.Equal("", host.Result("GetCurrentValue", missing));
            Assert.Equal("", host.Result("GetMinimumEditModeValue", missing));
            Assert.Equal("", host.Result("GetShortLabel", missing));
            // ACC is numeric, so enumeration lookups on it return an empty string.
            Assert.Equal("", host.Result("GetCodeOfEnumeration", host.Acc));
            Assert.Equal("", host.Result("GetDisplayedValueOfCode", host.Acc));
        }

        [Fact]
        public void Step_StaysWithinRangeAndNeedsAValue()
        {
            PanelHost host = new PanelHost();

            // Incrementing the value at the top of the range saturates, returning 999.9 unchanged,
            // and the unit is dropped from the result.
            Assert.Equal("999.9", host.Result("GetIncrementedEditModeValue", PanelHost.Control("ACC", ValueControlType.NumericBox, "999.9 s")));
            // An empty text has nothing to step from, so the operation reports failure.
            Assert.False(host.Perform("GetDecrementedEditModeValue", PanelHost.Control("ACC", ValueControlType.NumericBox, "")).Success);
        }

        [Fact]
        public void Write_OutOfRangeSetsTheFactoryValue()
        {
            PanelHost host = new PanelHost();

            // The first write puts 5.0 in place, so the later fallback to 3.0 cannot be mistaken
            // for the old value.
            host.Perform("WriteEditModeValue", new object[] { PanelHost.Control("ACC", ValueControlType.NumericBox, "5.0"), false });
            object result = host.Result("WriteEditModeValue", new object[] { PanelHost.Control("ACC", ValueControlType.NumericBox, "1200.0"), false });

            // 1200.0 is outside the range, so the factory value 30 (shown as "3.0 s") is stored in
            // RAM and returned.
            Assert.Equal("3.0 s", result);
            Assert.Equal(30L, host.Attribute("RAM", "ACC").AsObject());
        }

        [Fact]
        public void Write_OnlineLandsInTheActiveConfiguration()
        {
            PanelHost host = new PanelHost();

            // Once online with CNF1 active, writes go to that configuration's store and not to
            // RAM.
            host.GoOnline("CNF1");
            Assert.Equal("5.0 s", host.Result("WriteEditModeValue", new object[] { PanelHost.Control("ACC", ValueControlType.NumericBox, "5.0 s"), false }));
            // Switching the active configuration to CNF2 sends the next write to Conf2.
            host.State("DriveState", "ActiveConfiguration").ChangeFromDisplayedString(this, "CNF2");
            host.Perform("WriteEditModeValue", new object[] { PanelHost.Control("ACC", ValueControlType.NumericBox, "7.0"), false });

            // Traced: "5.0" lands in Conf1 as 50 and "7.0" in Conf2 as 70, while RAM and Conf0
            // keep the initial 30.
            Assert.Equal(new object[] { 30L, 30L, 50L, 70L }, new[] { "RAM", "Conf0", "Conf1", "Conf2" }.Select(configuration => host.Attribute(configuration, "ACC").AsObject()));
            // After the write completes, the editing flag on the written attribute is cleared
            // again.
            Assert.False(host.Attribute("Conf1", "ACC", "editing").AsBoolean());
        }

        [Fact]
        public void Write_ForcedOnlineWriteOfTheDeviceValueGoesToTheDevice()
        {
            PanelHost host = new PanelHost();

            host.GoOnline("CNF1");
            // The final true forces the write, and 3.0 equals the stored device value of 30.
            object result = host.Result("WriteEditModeValue", new object[] { PanelHost.Control("ACC", ValueControlType.NumericBox, "3.0"), true });

            Assert.Equal("3.0 s", result);
            // Exactly one synchronized write is issued, and it targets the element that owns
            // Conf1's ACC attribute.
            Assert.Same(((IElement)host.Attribute("Conf1", "ACC")).Parent, host.Device.SynchronizedWrites.Single());
        }

        [Fact]
        public void Write_RejectsArgumentsOtherThanAControlAndAFlag()
        {
            PanelHost host = new PanelHost();

            // Both a missing flag and a flag passed as the string "false" are rejected, and RAM
            // keeps 30.
            Assert.False(host.Perform("WriteEditModeValue", new object[] { host.Acc }).Success);
            Assert.False(host.Perform("WriteEditModeValue", new object[] { host.Acc, "false" }).Success);
            Assert.Equal(30L, host.Attribute("RAM", "ACC").AsObject());
        }

        [Fact]
        public void Validation_OfASwitchingControlRestoresTheSetValue()
        {
            PanelHost host = new PanelHost();
            host.Perform("AddSwitchingParameter", new object[] { "ACC", ParameterSet.Set2 });
            SketchviewControlInfo set2 = PanelHost.Control("ACC", ValueControlType.TextBox, "99.9", AccSet2);

            // Without the boolean status argument, the call is rejected.
            Assert.False(host.Set("MarkParameterValidatedStatusChanged", new object[] { set2 }).Success);
            // Marking the control as changed raises ACC's editing flag in RAM; the check below
            // confirms it.
            host.Set("MarkParameterValidatedStatusChanged", new object[] { set2, true });
            Assert.True(host.Attribute("RAM", "ACC", "editing").AsBoolean());
            // The restore clears editing and resends only the set-2 control, showing S201's 100 as
            // "10.0 s".
            host.Set("RestorePreviouslyValidatedNumericValue", set2);

            Assert.False(host.Attribute("RAM", "ACC", "editing").AsBoolean());
            SketchviewControlInfo restored = host.ControlsSent().Single();
            Assert.Equal(AccSet2, restored.Id);
            Assert.Equal("10.0 s", restored.Value);
        }

        [Fact]
        public void SafetyMessage_AndAutotune_FailWithoutTheirEntryOrDevice()
        {
            PanelHost host = new PanelHost();
            // ACC has no safety-message entry, and a host without a device makes autotune return
            // false.
            Assert.False(host.Perform("GetSafetyMessage", host.Acc).Success);
            Assert.Equal(false, new PanelHost(withDevice: false).Get("ExecuteAutotune"));
        }

        [Fact]
        public void SettingParameters_FailForAnUnknownOrNonIntegerAddress()
        {
            PanelHost host = new PanelHost();

            // 1234 is an unknown integer address and "9001" is a string, so both calls report
            // failure.
            Assert.False(host.Perform("GetAssignedParameterText", 1234).Success);
            Assert.False(host.Perform("GetAssignedParameterText", "9001").Success);
        }

        [Fact]
        public void Switching_InvalidTextLeavesTheSetValue()
        {
            PanelHost host = new PanelHost();
            host.Perform("AddSwitchingParameter", new object[] { "ACC", ParameterSet.Set2 });

            // "abc" does not parse, so even a forced write leaves S201 at 100.
            host.Perform("WriteEditModeValue", new object[] { PanelHost.Control("ACC", ValueControlType.TextBox, "abc", AccSet2), true });

            Assert.Equal(100L, host.Attribute("RAM", "S201").AsObject());
        }

        [Fact]
        public void Switching_AParameterThatNoADControlHoldsHasNoSetValue()
        {
            PanelHost host = new PanelHost();

            // HSP reports its current value of 50 as "50.0 Hz", and the values in S101 and S102
            // are left as they are.
            SketchviewControlInfo added = (SketchviewControlInfo)host.Result("AddSwitchingParameter", new object[] { "HSP", ParameterSet.Set1 });

            Assert.Equal("50.0 Hz", added.Value);
            Assert.Equal(new object[] { 50L, 20L }, new[] { "S101", "S102" }.Select(id => host.Attribute("RAM", id).AsObject()));

            // Its switching control, and a set value change, find no set to read.
            Assert.False(host.Perform("GetEditModeValue", PanelHost.Control("HSP", ValueControlType.TextBox, "", "hspSketchviewUserControl_SwitchingParameter_Set1")).Success);
            // With no set to read, changing S101 sends no control whose id starts with "hsp".
            host.Attribute("RAM", "S101").ChangeFrom(this, 60);
            Assert.DoesNotContain(host.ControlsSent(), control => control.Id.StartsWith("hsp"));
        }

        [Fact]
        public void UserAssignment_RemovedBeforeItsSetsAreWrittenLeavesThem()
        {
            PanelHost host = new PanelHost();

            // Adding and then removing AD01 both succeed, and a second removal of the same entry
            // returns false.
            Assert.Equal(true, host.Result("AddUserSwitchingParameter", "AD01"));
            Assert.Equal(true, host.Result("RemoveUserSwitchingParameter", "AD01"));
            Assert.Equal(false, host.Result("RemoveUserSwitchingParameter", "AD01"));
            // After the removal, set 1 of ACC still reads S101's 50 as "5.0 s".
            SketchviewControlInfo added = (SketchviewControlInfo)host.Result("AddSwitchingParameter", new object[] { "ACC", ParameterSet.Set1 });

            Assert.Equal("5.0 s", added.Value);
            Assert.Equal(50L, host.Attribute("RAM", "S101").AsObject());
        }

        [Fact]
        public void Linked_RangeChangeSendsTheNewItems()
        {
            PanelHost host = new PanelHost();

            // Forbidding code 2 and raising RangeChanged resends CTT's control with only the two
            // remaining items.
            host.Attribute("RAM", "CTT").Range.ForbiddenValues.Add(new SetRange(new long[] { 2 }));
            host.Attribute("RAM", "CTT", "RangeChanged").ChangeFrom(this, true);

            Assert.Equal(new[] { "STD", "FVC" }, host.ControlsSent().Single().EnumItems);
        }

        [Fact]
        public void Linked_SetValueChangeReachesItsSwitchingControl()
        {
            PanelHost host = new PanelHost();
            host.Perform("AddSwitchingParameter", new object[] { "ACC", ParameterSet.Set2 });

            // Writing 120 to S201 reaches the set-2 control as "12.0 s".
            host.Attribute("RAM", "S201").ChangeFrom(this, 120);

            SketchviewControlInfo sent = host.ControlsSent().Single(control => control.Id == AccSet2);
            Assert.Equal("12.0 s", sent.Value);
        }

        [Fact]
        public void Linked_LIAssignableParameterChangeReachesTheHmi()
        {
            PanelHost host = new PanelHost();

            // Assigning LI3 to PS2 sends a single control with the LI-assignment id and LI3 as its
            // code.
            host.Attribute("RAM", "PS2").ChangeFromDisplayedString(this, "LI3");

            SketchviewControlInfo sent = host.ControlsSent().Single();
            Assert.Equal("ParametersAssignableToLI_PS2", sent.Id);
            Assert.Equal("LI3", sent.ParameterCode);
        }

        [Fact]
        public void ForcedLocal_EnablesControlsOnlyOnlineAndNotForced()
        {
            PanelHost host = new PanelHost();

            // While offline, forcing local sends every control disabled.
            host.State("DriveState", "ForcedLocal").ChangeFrom(this, true);
            Assert.All(host.ControlsSent(), control => Assert.False(control.ValueControlEnabled));
            // Counting from this index keeps only the controls sent after going online.
            int from = host.Events.Count;
            host.GoOnline("CNF0");
            host.State("DriveState", "ForcedLocal").ChangeFrom(this, false);

            // Once online and no longer forced local, every control is resent, and each one
            // arrives enabled.
            Assert.Equal(host.Controls.Count, host.ControlsSent(from).Count);
            Assert.All(host.ControlsSent(from), control => Assert.True(control.ValueControlEnabled));
        }

        [Fact]
        public void ReleasePresenter_StopsTheLinkedEvents()
        {
            PanelHost host = new PanelHost();

            // After release, changes to ACC and PS2 send no controls.
            host.Presenter.ReleasePresenter();
            host.Attribute("RAM", "ACC").ChangeFrom(this, 70);
            host.Attribute("RAM", "PS2").ChangeFromDisplayedString(this, "LI3");

            Assert.Empty(host.ControlsSent());
        }
    }
}
