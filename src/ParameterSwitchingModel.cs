/*
 * Keeps a parameter-switching screen, its RAM attributes and the switching configuration in step.
 * Each setting parameter, identified by its modbus address, can be assigned per set (1 to 3) to an
 * Sxyz switching parameter that belongs to an AD control. Initialize builds the id-to-address and
 * address-to-label tables and subscribes to the active-set and forced-local attributes.
 * AddSwitchingParameter then registers one control per setting parameter and records its AD
 * control; both dictionaries are later read by WriteEditModeValue, GetEditModeValue and the
 * notification handlers. OnNotificationLinkedDataHasChanged routes incoming changes by control id.
 * UnregisterValueChangedHandlers removes the subscriptions and empties the shared collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ArchitectureLayer.Services;
using ATV71SketchviewCommon;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Mixed;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;

namespace ATV71SketchviewModel
{
    /// <summary>
    /// This is the model class for parameter switching screen.
    /// Contains the business logic relevant to Parameter switching.
    /// </summary>
    internal class ParameterSwitchingModel : ATV71SketchViewBusinessModel
    {
        /// <summary>
        /// Appended to a parameter id to form switching control ids and to name the matching
        /// parameter in the switching configuration. OnNotificationLinkedDataHasChanged also tests
        /// for this text to tell switching ReadOnly and DecimalNumber ids from base ones, and the
        /// SwitchingParameterDetails pattern expects the same text, so all of these must change
        /// together.
        /// </summary>
        private const string SwitchingParameterSuffix = "_SwitchingParameter";
        /// <summary>
        /// Inserted only by BuildSwitchingParameterControlName, between the lower-cased parameter
        /// id and the switching suffix, to form the per-set control ids sent to the HMI.
        /// </summary>
        private const string SketchviewUserControlBaseName = "SketchviewUserControl";

        /// <summary>
        /// Configuration containing all the SxyzP parameters.
        /// </summary>
        private IConfiguration switchingConfiguration;

        /// <summary>
        /// Attribute for the currently active param set.
        /// </summary>
        private IAttribute activeParameterSetAttribute;

        /// <summary>
        /// Keyed by the control id built from a setting parameter id plus the switching suffix. It
        /// is created lazily by the first AddSwitchingParameter call, so every reader checks it for
        /// null before the first add.
        /// </summary>
        private Dictionary<string, SketchviewControlInfo> switchingParameters;
        /// <summary>
        /// Holds the same keys as switchingParameters, each mapped to the AD control id found when
        /// the parameter was added. An empty value means no AD control held the parameter's
        /// address. Entries are added and removed together with switchingParameters so the two stay
        /// in step.
        /// </summary>
        private Dictionary<string, string> switchingParmetersADxxMapping;

        /// <summary>
        /// Dictionary of Parameter Id vs modbus address assigned to it.
        /// </summary>
        private Dictionary<string, int> parameterIdModbusAddressMapping;

        /// <summary>
        /// Entries have the form ADxx id, underscore, set name, as in "AD05_Set2". An entry marks a
        /// set whose assignment must be written to the device on the next AddSwitchingParameter for
        /// it, rather than read back. The list is created only in Initialize, and only when the
        /// label table was built.
        /// </summary>
        private IList<string> userAddedADxxParameterIds;

        /// <summary>
        /// Initializes a new instance of the ParameterSwitchingModel class.
        /// </summary>
        public ParameterSwitchingModel(ATV71SketchviewBusinessPresenter businessPresenter)
            : base(businessPresenter)
        {
        }

        /// <summary>
        /// Gets the dictionary containing the setting parameters that can be assigned to a switching parameter.
        /// </summary>
        /// <remarks>
        /// The dictionary contents are modbus address vs display text showing ParameterId : short label.
        /// </remarks>
        public Dictionary<int, string> SettingParameterShortLabels { get; private set; }

        /// <summary>
        /// Perform initialization containg model specific code.
        /// </summary>
        /// <param name="controlsInfo">Sketchview user control informations.</param>
        public bool Initialize(Dictionary<string, SketchviewControlInfo> controlsInfo)
        {
            // The base initialization runs first. If it fails, none of this model's tables or
            // subscriptions are set up, and the fields stay null.
            bool success = base.Initialize(controlsInfo);
            if (!success)
            {
                return false;
            }

            // Obtain the parameter switching configuration instance.
            if (deviceModel != null)
            {
                // When there is no device model, or the configuration is not found,
                // switchingConfiguration stays null. The write and read paths then fall back to
                // the parameters-manager services alone.
                switchingConfiguration = deviceModel.GetConfiguration("SwitchingEnumParameters");
            }

            // The brick id is the kernel's domain id followed by a fixed path. It is used only to
            // reach the parameter manager port that exposes the active-set attribute.
            string parameterModelId = string.Concat(
                businessPresenter.Kernel.DomainId,
                "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");
            ParametersManagerBrick pmBrick =
                businessPresenter.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(parameterModelId);
            if (pmBrick != null)
            {
                // The attribute is read from the environment model rather than from the device.
                // Both subscriptions below depend on the brick being found, so without it neither
                // active-set nor forced-local changes reach this model.
                activeParameterSetAttribute = pmBrick.parameterManagerPort.GetAttribute(
                    "MDL#Environment|CFG#SketchviewStates|PRM#ParameterSwitchingSet|ATB#ActiveSet");
                if (activeParameterSetAttribute != null)
                {
                    // Removed again in UnregisterValueChangedHandlers. Calling Initialize twice
                    // without unregistering would subscribe the handler twice.
                    activeParameterSetAttribute.ValueChanged += OnActiveParameterSetAttributeValueChanged;
                }

                // The forced-local handler is subscribed only inside the brick check. A
                // forced-local attribute from the base model is therefore ignored when the brick
                // is missing.
                if (forcedLocalAttribute != null)
                {
                    // Arm the notification for the forced local attribute.
                    forcedLocalAttribute.ValueChanged += OnForcedLocalAttributeValueChanged;
                }
            }

            if (deviceModel != null)
            {
                IGroup switchingGroup = deviceModel.GetGroup("SketchviewParameterSwitchingGroup");
                // The parameters are cast with "as", so if the group returns a collection that is
                // not a List, allParameters is null and neither lookup table is created.
                IList<IParameter> allParameters = switchingGroup.GetParameters() as List<IParameter>;
                if (allParameters != null)
                {
                    // Both tables are sized to the group's parameter count. Parameters without a
                    // parseable modbus address are left out, so they can end up with fewer
                    // entries.
                    SettingParameterShortLabels = new Dictionary<int, string>(allParameters.Count);

                    // Modbus addresses of all parameters.
                    parameterIdModbusAddressMapping = new Dictionary<string, int>(allParameters.Count);
                    foreach (IParameter parameter in allParameters)
                    {
                        // Get modbus address from RAM.
                        IAttribute modbusAttribute = GetAttributeOfParameterFromRAM(parameter.Id, AttributeNames.ModbusAddress);
                        int modbusAddress;
                        // The address is parsed with the invariant culture. A parameter whose RAM
                        // address attribute is missing or not an integer is skipped entirely: it
                        // gets neither an address entry nor a combobox label.
                        if (modbusAttribute != null && int.TryParse(modbusAttribute.AsString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out modbusAddress))
                        {
                            // On a duplicate id, the first address seen is kept.
                            if (!parameterIdModbusAddressMapping.ContainsKey(parameter.Id))
                            {
                                parameterIdModbusAddressMapping.Add(parameter.Id, modbusAddress);
                            }

                            // Setting parameter to be displayed in combobox.
                            string shortLabel = GetParameterShortLabelString(parameter);
                            // When two parameters share an address, the first label wins. For
                            // example, if two parameters both report 3000, only the first one's
                            // "Id : label" text is offered for 3000.
                            if (!SettingParameterShortLabels.ContainsKey(modbusAddress))
                            {
                                SettingParameterShortLabels.Add(modbusAddress, shortLabel);
                            }
                        }
                    }
                }
            }

            if (SettingParameterShortLabels != null)
            {
                // This is the only place the user-added list is created.
                // AddUserSwitchingParameter, RemoveUserSwitchingParameter and
                // AddSwitchingParameter all need it, so they depend on Initialize having built the
                // label table.
                userAddedADxxParameterIds = new List<string>(SettingParameterShortLabels.Count);
            }

            // Sends the current active set to the HMI once at start, when its attribute was found.
            // Later changes arrive through OnActiveParameterSetAttributeValueChanged.
            if (activeParameterSetAttribute != null)
            {
                HighlightParameterSet();
            }

            // Reports success once the base initialization succeeded, even when the configuration,
            // the brick or the group was not found.
            return true;
        }

        /// <summary>
        /// Add a switching parameter of all 3 sets.
        /// </summary>
        /// <param name="adxxParameterId">Assigned parameter id.</param>
        /// <returns>True if switching parameter added successfully, otherwise false.</returns>
        public bool AddUserSwitchingParameter(string adxxParameterId)
        {
            // All three per-set entries are added at once, and only when none of them is present.
            // For example, "AD05" adds "AD05_Set1", "AD05_Set2" and "AD05_Set3".
            // AddSwitchingParameter removes the entries one set at a time, so when some are left
            // over this returns false and adds nothing.
            if (!userAddedADxxParameterIds.Contains(adxxParameterId + "_" + ParameterSet.Set1) &&
                !userAddedADxxParameterIds.Contains(adxxParameterId + "_" + ParameterSet.Set2) &&
                !userAddedADxxParameterIds.Contains(adxxParameterId + "_" + ParameterSet.Set3))
            {
                userAddedADxxParameterIds.Add(adxxParameterId + "_" + ParameterSet.Set1);
                userAddedADxxParameterIds.Add(adxxParameterId + "_" + ParameterSet.Set2);
                userAddedADxxParameterIds.Add(adxxParameterId + "_" + ParameterSet.Set3);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Remove a switching parameter of all 3 sets.
        /// </summary>
        /// <param name="adxxParameterId">Assigned parameter id.</param>
        /// <returns>True if switching parameter removed successfully, otherwise false.</returns>
        public bool RemoveUserSwitchingParameter(string adxxParameterId)
        {
            // Removal succeeds if any one of the three entries is present. Each Remove on a
            // missing entry does nothing, so a partly consumed group is cleared completely.
            if (userAddedADxxParameterIds.Contains(adxxParameterId + "_" + ParameterSet.Set1) ||
                userAddedADxxParameterIds.Contains(adxxParameterId + "_" + ParameterSet.Set2) ||
                userAddedADxxParameterIds.Contains(adxxParameterId + "_" + ParameterSet.Set3))
            {
                userAddedADxxParameterIds.Remove(adxxParameterId + "_" + ParameterSet.Set1);
                userAddedADxxParameterIds.Remove(adxxParameterId + "_" + ParameterSet.Set2);
                userAddedADxxParameterIds.Remove(adxxParameterId + "_" + ParameterSet.Set3);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Add switching parameters.
        /// </summary>
        /// <param name="parameterId">Setting parameter id.</param>
        /// <param name="parameterSet">Switching parameter set number.</param>
        /// <returns>SketchviewControlInfo object of switching parameter added successfully, otherwise null.</returns>
        public SketchviewControlInfo AddSwitchingParameter(string parameterId, ParameterSet parameterSet)
        {
            // Create sxyz info
            if (switchingParameters == null)
            {
                // Created on the first add and reused afterwards; UnregisterValueChangedHandlers
                // only empties it.
                switchingParameters = new Dictionary<string, SketchviewControlInfo>();
            }

            if (switchingParmetersADxxMapping == null)
            {
                switchingParmetersADxxMapping = new Dictionary<string, string>();
            }

            // Finds the AD control whose current value equals the setting parameter's modbus
            // address. The result may be an empty string, which later lookups treat as an unknown
            // key.
            string adxxControlId = GetADxxControlIdOfAssignedParameter(parameterId);
            IAttribute parameterValueAttribute;

            // Parameters SxyzP
            SketchviewControlInfo controlInfo;
            string switchingParameterControlId = Utilities.BuildSketchviewControlName(parameterId, SwitchingParameterSuffix);
            // When the switching control already exists, as on a second call for another set,
            // registration is skipped and only the set-specific part below runs for the stored
            // control info.
            if (!switchingParameters.TryGetValue(switchingParameterControlId, out controlInfo))
            {
                controlInfo = new SketchviewControlInfo { Id = switchingParameterControlId, ParameterCode = parameterId };
                // Without a RAM value attribute, the new control info is neither stored nor
                // linked. The set section below then finds no attribute either, so the info is
                // returned with no value.
                parameterValueAttribute = GetAttributeOfParameterFromRAM(controlInfo.ParameterCode, AttributeNames.Value);
                if (parameterValueAttribute != null)
                {
                    IAttribute longlabelAttribute = GetAttributeOfParameterFromRAM(
                        controlInfo.ParameterCode, AttributeNames.LongLabel);
                    if (longlabelAttribute != null)
                    {
                        controlInfo.LongLabel = longlabelAttribute.AsString();
                    }

                    // An enumerable attribute gets a ComboBox unless it is also a mixed attribute,
                    // which is edited as text; any other attribute gets a TextBox.
                    controlInfo.ValueControlType = parameterValueAttribute is IEnumerableAttribute
                                                       ? parameterValueAttribute
                                                         is AbstractMixedAttribute
                                                             ? ValueControlType.TextBox
                                                             : ValueControlType.ComboBox
                                                       : ValueControlType.TextBox;
                    // Both dictionaries receive the same key here, which keeps them in step.
                    // RemoveSwitchingParameter removes from both.
                    switchingParameters.Add(controlInfo.Id, controlInfo);
                    switchingParmetersADxxMapping.Add(controlInfo.Id, adxxControlId);

                    // To be able to read and write the structural parameter information.
                    businessPresenter.RegisterLink(
                        switchingParameterControlId,
                        parameterValueAttribute.PMId + "|" + parameterValueAttribute.Path);
                    // The decimal-number link is registered only for text boxes.
                    // RemoveSwitchingParameter checks the same condition before unregistering it.
                    if (controlInfo.ValueControlType == ValueControlType.TextBox)
                    {
                        IAttribute decimalNumberAttribute = GetAttributeOfParameterFromRAM(
                            controlInfo.ParameterCode, AttributeNames.DecimalNumber);
                        if (decimalNumberAttribute != null)
                        {
                            businessPresenter.RegisterLink(
                                switchingParameterControlId + AttributeSuffix.DecimalNumber,
                                decimalNumberAttribute.PMId + "|" + decimalNumberAttribute.Path);
                        }
                    }
                    else if (controlInfo.ValueControlType == ValueControlType.ComboBox)
                    {
                        // A combobox lists the possible values of the value attribute as its
                        // items.
                        controlInfo.EnumItems = GetPossibleValuesOfEditionAttribute(parameterValueAttribute);
                    }

                    // The read-only link lets later read-only changes come back through
                    // OnNotificationLinkedDataHasChanged.
                    IAttribute readOnlyAttribute = GetAttributeOfParameterFromRAM(
                        controlInfo.ParameterCode, AttributeNames.ReadOnly);
                    if (readOnlyAttribute != null)
                    {
                        businessPresenter.RegisterLink(
                            switchingParameterControlId + AttributeSuffix.ReadOnly,
                            readOnlyAttribute.PMId + "|" + readOnlyAttribute.Path);

                        // The control is enabled only when the attribute is not read-only and,
                        // while online, the forced-local attribute is also off. For example,
                        // writable but forced local while online gives a disabled control.
                        controlInfo.ValueControlEnabled = !readOnlyAttribute.AsBoolean();
                        if (Online)
                        {
                            controlInfo.ValueControlEnabled &= !forcedLocalAttribute.AsBoolean();
                        }
                    }

                    // Converts the RAM value into its formatted user value for the first display.
                    // When the service returns nothing usable, Value stays unset.
                    object[] serviceRes =
                        businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                            ServiceIds.ParametersManager,
                            PMServicesType.RAMValueToUserValueWithFormatService, parameterValueAttribute);
                    if (serviceRes != null && serviceRes.Length > 0 && serviceRes[0] != null)
                    {
                        controlInfo.Value = serviceRes[0];
                    }
                }
            }

            // Set_1yz, Set_2yz and Set_3yz
            string sxyzControlId = Utilities.BuildSxyzControlName(parameterSet, adxxControlId);
            // The control's current user value, as invariant text, is the input converted and
            // written below when the AD parameter was user added.
            string modbusAddressAsString = Convert.ToString(controlInfo.Value, CultureInfo.InvariantCulture);
            SketchviewControlInfo setControlInfo;

            // The rest runs only when the Sxyz control for this set and AD control exists.
            // Otherwise the switching control info is returned as it stands.
            if (sketchviewControlsInfo.TryGetValue(sxyzControlId, out setControlInfo))
            {
                parameterValueAttribute = GetAttributeOfParameterFromRAM(controlInfo.ParameterCode, AttributeNames.Value);
                if (parameterValueAttribute != null)
                {
                    // Chooses the direction. A pending "ADxx_SetN" entry means the assignment is
                    // written to the device; without one, the current assignment is read back into
                    // the control.
                    bool isAdxxParameterUserAdded = userAddedADxxParameterIds.Contains(sketchviewControlsInfo[adxxControlId].ParameterCode + "_" + parameterSet);
                    if (isAdxxParameterUserAdded)
                    {
                        if (controlInfo.ValueControlType == ValueControlType.TextBox)
                        {
                            // Text boxes carry a unit in their displayed value, and it is stripped
                            // before conversion.
                            modbusAddressAsString = Utilities.GetValueWithoutUnit(modbusAddressAsString);
                        }

                        // Update RAM value of the switching parameter using the configuration.
                        IExtendedAttribute switchingParameterAttributeRam = null;
                        if (switchingConfiguration != null)
                        {
                            IParameter parameter = switchingConfiguration.GetParameter(controlInfo.ParameterCode + SwitchingParameterSuffix);
                            if (parameter != null)
                            {
                                switchingParameterAttributeRam = parameter.GetAttribute(AttributeNames.Value);
                                if (switchingParameterAttributeRam != null)
                                {
                                    // Converting through the configuration attribute turns the
                                    // displayed text into the raw value this set should hold.
                                    switchingParameterAttributeRam.ChangeFromDisplayedString(this, modbusAddressAsString);
                                }
                            }
                        }

                        object[] rawValueRes;
                        // The configuration's raw value is used when available. Otherwise the
                        // parameters-manager service converts and bounds-checks the text against
                        // the setting parameter's attribute.
                        if (switchingParameterAttributeRam != null)
                        {
                            rawValueRes = new object[] { switchingParameterAttributeRam.AsObject() };
                        }
                        else
                        {
                            rawValueRes = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                            ServiceIds.ParametersManager,
                                PMServicesType.UserValueToRAMValueWithBoundsCheckService,
                                parameterValueAttribute, modbusAddressAsString);
                        }

                        if (rawValueRes != null && rawValueRes.Length > 0 && rawValueRes[0] != null)
                        {
                            setControlInfo.Value = rawValueRes[0];
                            int modbusAddress;
                            // Only an integer result is written; any other result leaves the set
                            // control with the unconverted raw value and writes nothing.
                            if (int.TryParse(setControlInfo.Value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out modbusAddress))
                            {
                                setControlInfo.Value = (ushort)modbusAddress;
                                // The Sxyz control is handed to the base model's
                                // WriteEditModeValue with forceWrite true, and its return value
                                // becomes the set control's value.
                                setControlInfo.Value = base.WriteEditModeValue(setControlInfo, true);

                                // Update RAM value of the switching parameter using the configuration.
                                object[] res;
                                if (switchingParameterAttributeRam != null)
                                {
                                    res = new object[1];

                                    // The configuration attribute is changed only when its raw
                                    // value differs from what was just written. Either way, its
                                    // displayed value becomes the switching control's new value.
                                    if (string.Equals(switchingParameterAttributeRam.AsObject().ToString(), setControlInfo.Value.ToString().Trim()))
                                    {
                                        res[0] = switchingParameterAttributeRam.AsDisplayedValue();
                                    }
                                    else
                                    {
                                        switchingParameterAttributeRam.ChangeFromDisplayedString(this, setControlInfo.Value.ToString());
                                        res[0] = switchingParameterAttributeRam.AsDisplayedValue();
                                    }
                                }
                                else
                                {
                                    // Without a configuration attribute, the parameters-manager
                                    // service formats the written value for display instead.
                                    res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                   ServiceIds.ParametersManager,
                                       PMServicesType.UserValueToRAMValueWithFormatService,
                                       parameterValueAttribute, setControlInfo.Value.ToString().Trim());
                                }

                                if (res != null && res.Length > 0 && res[0] != null)
                                {
                                    controlInfo.Value = res[0];

                                    // The pending entry is removed only after a displayable value
                                    // was obtained. A later add for this set therefore takes the
                                    // read-back path, while a failed write stays pending.
                                    userAddedADxxParameterIds.Remove(sketchviewControlsInfo[adxxControlId].ParameterCode + "_" + parameterSet);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Set value
                        SketchviewControlInfo newInfo = new SketchviewControlInfo
                        {
                            ParameterCode = controlInfo.ParameterCode,
                            ValueControlType = controlInfo.ValueControlType, 
                            EnumItems = controlInfo.EnumItems                          
                        };
                        // The set-specific id carries the set number, so GetEditModeValue can
                        // recover the switching control name and set from it.
                        newInfo.Id = BuildSwitchingParameterControlName(controlInfo.ParameterCode, parameterSet);
                        // Reads the value this set currently selects, then bounds-checks it and
                        // formats it for display in two service calls. Each result is used only if
                        // it is not null.
                        object editValue = GetEditModeValue(newInfo);

                        object[] res =
                            businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                ServiceIds.ParametersManager,
                                PMServicesType.UserValueToRAMValueWithBoundsCheckService, parameterValueAttribute, editValue);
                        if (res != null && res.Length > 0 && res[0] != null)
                        {
                            // value of the parameter (and not of modbus address)
                            string value = res[0].ToString();
                            res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                ServiceIds.ParametersManager,
                                PMServicesType.UserValueToRAMValueWithFormatService, parameterValueAttribute, value);
                            if (res != null && res.Length > 0 && res[0] != null)
                            {
                                controlInfo.Value = res[0];
                            }
                        }
                    }
                }
            }

            // This is the only return, so the control info is returned in every case, including
            // when no RAM value attribute was found.
            return controlInfo;
        }

        /// <summary>
        /// Remove switching parameters.
        /// </summary>
        /// <param name="parameterId">Parameter id to remove.</param>
        /// <returns>True if at least one switching parameter is removed successfully.</returns>
        /// <remarks>Each parameter has 3 switching parameters. <paramref name="parameterId" /> can belong to one of them.</remarks>
        public bool RemoveSwitchingParameter(string parameterId)
        {
            // Returns false when nothing was added yet or when the id has no switching control.
            bool removeStatus = false;
            string switchingParameterControlId = Utilities.BuildSketchviewControlName(parameterId, SwitchingParameterSuffix);
            SketchviewControlInfo controlInfo;
            if (switchingParameters != null && switchingParameters.TryGetValue(switchingParameterControlId, out controlInfo))
            {
                // Unregister the parameters
                businessPresenter.UnRegisterLink(controlInfo.Id);
                // The value and read-only links are unregistered unconditionally, and the
                // decimal-number link only for text boxes, mirroring AddSwitchingParameter.
                businessPresenter.UnRegisterLink(controlInfo.Id + AttributeSuffix.ReadOnly);
                if (controlInfo.ValueControlType == ValueControlType.TextBox)
                {
                    businessPresenter.UnRegisterLink(controlInfo.Id + AttributeSuffix.DecimalNumber);
                }

                // Remove switching parameter information
                removeStatus = switchingParameters.Remove(switchingParameterControlId);
                // Removed with the same key so the AD mapping does not outlive its switching
                // control.
                switchingParmetersADxxMapping.Remove(switchingParameterControlId);
            }

            return removeStatus;
        }

        /// <summary>
        /// Gets the setting parameter short label.
        /// </summary>
        /// <param name="address">Address of the setting parameter.</param>
        /// <returns>Setting parameter text containing parameter id : short label</returns>
        public string GetAssignedParameterText(int address)
        {
            string assignedParameterText;
            // TryGetValue leaves the out value null for an unknown address, so null is returned.
            // The label table must exist, so Initialize must have built it.
            SettingParameterShortLabels.TryGetValue(address, out assignedParameterText);
            return assignedParameterText;
        }

        /// <summary>
        /// Gets the setting parameter address.
        /// </summary>
        /// <param name="text">setting parameter in the format parameter code : short label is given as the argument. parameter code is fetched and returned.</param>
        /// <returns>Setting parameter address if found, otherwise 0.</returns>
        public int GetAssignedParameterAddress(string text)
        {
            // Zero is returned when no label's code matches the text.
            int address = 0;
            foreach (var item in SettingParameterShortLabels)
            {
                // For example, the label "ABC : Speed" yields "ABC". The comparison below is
                // ordinal and case-sensitive.
                String parameterCode = GetParameterCode(item.Value);
                if (String.Equals(parameterCode, text))
                {
                    // The scan has no break, so when two labels share a code, the address of the
                    // last one enumerated is returned.
                    address = item.Key;
                }
            }

            return address;
        }

        /// <summary>
        /// Unregister the value changed event handler.
        /// </summary>
        public new void UnregisterValueChangedHandlers()
        {
            // Unregister all event handlers defined in base class as new lines are added to event handlers call stack.
            base.UnregisterValueChangedHandlers();

            // Unregister the notification.
            if (activeParameterSetAttribute != null)
            {
                // Each unsubscription mirrors a subscription made in Initialize.
                activeParameterSetAttribute.ValueChanged -= OnActiveParameterSetAttributeValueChanged;
            }

            if (forcedLocalAttribute != null)
            {
                forcedLocalAttribute.ValueChanged -= OnForcedLocalAttributeValueChanged;
            }

            if (userAddedADxxParameterIds != null)
            {
                // The collections are emptied but not set to null, so a later
                // AddSwitchingParameter reuses them and the user-added list stays usable.
                userAddedADxxParameterIds.Clear();
            }

            if (switchingParmetersADxxMapping != null)
            {
                switchingParmetersADxxMapping.Clear();
            }

            if (switchingParameters != null)
            {
                switchingParameters.Clear();
            }
        }

        /// <summary>
        /// Returns the setting parameter list.
        /// </summary>
        /// <param name="parametersDictionary">Setting parameter address vs setting parameter short label containing dictionary.</param>
        /// <returns>List containing setting parameter short label strings.</returns>
        public IList<string> GetParametersList(Dictionary<int, string> parametersDictionary)
        {
            // Copies only the label texts, in the dictionary's enumeration order, for display in
            // the combobox.
            List<string> assignedParameterTexts = new List<string>(parametersDictionary.Count);
            foreach (var item in parametersDictionary)
            {
                assignedParameterTexts.Add(item.Value);
            }

            return assignedParameterTexts;
        }

        /// <summary>
        /// Binding for link notification.
        /// </summary>
        /// <param name="objectId">Object id of the notified object.</param>
        /// <param name="newValue">New value after attribute value changed.</param>
        public void OnNotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // A notification without an id or a value is ignored.
            if (newValue == null || objectId == null)
            {
                return;
            }

            // The order of the checks matters. Switching controls are matched first, then screen
            // controls, then the attribute suffixes. An id found in a dictionary is never tested
            // for a suffix.
            string controlId = objectId.ToString();
            SketchviewControlInfo controlInfo;
            if (switchingParameters != null && switchingParameters.TryGetValue(controlId, out controlInfo))
            {
                // Switching parameter (SxyzP) RAM and HMI value update.
                UpdateOnValueChange(controlInfo);
            }
            else if (sketchviewControlsInfo.TryGetValue(controlId, out controlInfo))
            {
                // Screen controls whose parameter code matches the Sxyz pattern are refreshed by
                // this model; all others go to the base model.
                if (IsSwitchingParameter(controlInfo.ParameterCode))
                {
                    // ADxxPy RAM and HMI value update.
                    UpdateOnValueChange(controlInfo);
                }
                else
                {
                    // Setting parameter (Py) value update.
                    base.UpdateOnValueChange(controlInfo);
                }
            }
            else if (controlId.EndsWith(AttributeSuffix.RangeChanged))
            {
                UpdateOnRangeChanged(controlId);
            }
            else if (controlId.EndsWith(AttributeSuffix.ReadOnly))
            {
                // Switching controls register their read-only links with the switching suffix in
                // the id, which is how they are told apart from the base model's links.
                if (controlId.Contains(SwitchingParameterSuffix))
                {
                    UpdateOnReadOnlyChange(newValue, controlId);
                }
                else
                {
                    UpdateOnReadOnlyChanged(newValue, controlId);
                }
            }
            else if (controlId.EndsWith(AttributeSuffix.DecimalNumber))
            {
                // The same suffix test applies to decimal-number links.
                if (controlId.Contains(SwitchingParameterSuffix))
                {
                    UpdateOnDecimalNumberChange(controlId);
                }
                else
                {
                    base.UpdateOnDecimalNumberChange(controlId);
                }
            }
            else
            {
                // Any other id, such as an LI assignable parameter's, is left to the base model.
                base.OnNotificationLinkedDataHasChanged(objectId, newValue);
            }
        }

        /// <summary>
        /// Write value entered by the user.
        /// </summary>
        /// <param name="controlInfo">Sketchview control information.</param>
        /// <param name="forceWrite">To write value to the device.</param>
        /// <returns>Unit or short label of the value entered.</returns>
        public object WriteEditModeValue(SketchviewControlInfo controlInfo, bool forceWrite)
        {
            if (controlInfo != null)
            {
                // The control id yields both the switching control name, used to find the AD
                // control, and the set number, used to pick that set's Sxyz control.
                SwitchingParameterDetails switchingParameterDetails = new SwitchingParameterDetails(controlInfo.Id);
                string adxxControlId;
                SketchviewControlInfo adxxControlInfo;
                if (switchingParmetersADxxMapping.TryGetValue(
                        switchingParameterDetails.ControlName, out adxxControlId)
                    && sketchviewControlsInfo.TryGetValue(adxxControlId, out adxxControlInfo))
                {
                    string sxyzControlId = Utilities.BuildSxyzControlName(
                        switchingParameterDetails.ActiveSet, adxxControlId);
                    SketchviewControlInfo sxyzControlInfo;
                    if (sketchviewControlsInfo.TryGetValue(sxyzControlId, out sxyzControlInfo))
                    {
                        IAttribute parameterValueAttribute =
                            GetAttributeOfParameterFromActiveConf(controlInfo.ParameterCode, AttributeNames.Value);
                        if (parameterValueAttribute != null)
                        {
                            // Invariant text is used so that the conversions below parse numbers
                            // the same way in every culture.
                            string valueAsString = Convert.ToString(controlInfo.Value, CultureInfo.InvariantCulture);
                            if (controlInfo.ValueControlType == ValueControlType.TextBox)
                            {
                                valueAsString = Utilities.GetValueWithoutUnit(valueAsString);
                            }

                            // Update RAM value of the switching parameter using the configuration.
                            object[] res;
                            IExtendedAttribute switchingParameterAttribute = null;
                            if (switchingConfiguration != null)
                            {
                                IParameter parameter = switchingConfiguration.GetParameter(controlInfo.ParameterCode + SwitchingParameterSuffix);
                                if (parameter != null)
                                {
                                    switchingParameterAttribute = parameter.GetAttribute(AttributeNames.Value);
                                    if (switchingParameterAttribute != null)
                                    {
                                        decimal numericValue;
                                        // For an Int16 mixed configuration attribute, numeric
                                        // input is converted and bounds-checked by the service.
                                        // Non-numeric text, as well as any other attribute type,
                                        // is converted through the configuration attribute's
                                        // displayed-string conversion.
                                        if (switchingParameterAttribute is Int16MixedAttribute && decimal.TryParse(valueAsString, NumberStyles.Float, CultureInfo.InvariantCulture, out numericValue))
                                        {
                                            res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                                ServiceIds.ParametersManager,
                                                PMServicesType.UserValueToRAMValueWithBoundsCheckService,
                                                parameterValueAttribute, valueAsString);
                                        }
                                        else
                                        {
                                            switchingParameterAttribute.ChangeFromDisplayedString(this, valueAsString);
                                            res = new object[] { switchingParameterAttribute.AsObject() };
                                        }
                                    }
                                    else
                                    {
                                        // Each branch without a usable configuration attribute
                                        // falls back to the same bounds-checking service call.
                                        res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                       ServiceIds.ParametersManager,
                                           PMServicesType.UserValueToRAMValueWithBoundsCheckService,
                                           parameterValueAttribute, valueAsString);
                                    }
                                }
                                else
                                {
                                    res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                     ServiceIds.ParametersManager,
                                         PMServicesType.UserValueToRAMValueWithBoundsCheckService,
                                         parameterValueAttribute, valueAsString);
                                }
                            }
                            else
                            {
                                res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                ServiceIds.ParametersManager,
                                    PMServicesType.UserValueToRAMValueWithBoundsCheckService,
                                    parameterValueAttribute, valueAsString);
                            }

                            if (res != null && res.Length > 0 && res[0] != null)
                            {
                                // The previous Sxyz value is kept so it can be restored when the
                                // new one cannot be written.
                                string prevSxyzModbusAddress = sxyzControlInfo.Value.ToString().Trim();

                                // SxyzP value
                                sxyzControlInfo.Value = res[0].ToString().Trim();
                                
                                int sxyzModbusAddress;
                                if (int.TryParse(sxyzControlInfo.Value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out sxyzModbusAddress))
                                {
                                    sxyzControlInfo.Value = (ushort)sxyzModbusAddress;

                                    // Do this only for label, combo and text box values within range.
                                    if (controlInfo.ValueControlType == ValueControlType.Label ||
                                        controlInfo.ValueControlType == ValueControlType.ComboBox ||
                                        (controlInfo.ValueControlType == ValueControlType.TextBox && IsNumericValueWithinRange(controlInfo)))
                                    {
                                        // Labels, comboboxes and text boxes whose number is in
                                        // range are written through the base model with the
                                        // caller's forceWrite. The base model's return becomes the
                                        // Sxyz value.
                                        sxyzControlInfo.Value = base.WriteEditModeValue(sxyzControlInfo, forceWrite);
                                    }
                                    else  // invalid numbers entered into the text boxes and configuration values exceeding numeric bounds
                                    {
                                        // Out-of-range text box input restores the previous value.
                                        // The ignored TryParse result leaves the address at 0 when
                                        // the previous value was not an integer.
                                        sxyzControlInfo.Value = prevSxyzModbusAddress;
                                        int.TryParse(prevSxyzModbusAddress, NumberStyles.Integer, CultureInfo.InvariantCulture, out sxyzModbusAddress);
                                    }

                                    // Update RAM value of the switching parameter using the configuration.
                                    if (switchingParameterAttribute != null)
                                    {
                                        // The configuration attribute is changed from the numeric
                                        // address only when its raw value differs. In both cases
                                        // the service formats the result for the control.
                                        if (String.Equals(switchingParameterAttribute.AsObject().ToString(), sxyzControlInfo.Value.ToString().Trim()))
                                        {
                                            res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                                    ServiceIds.ParametersManager,
                                                    PMServicesType.UserValueToRAMValueWithFormatService,
                                                    parameterValueAttribute, sxyzControlInfo.Value.ToString().Trim());
                                        }
                                        else
                                        {
                                            switchingParameterAttribute.ChangeFrom(this, sxyzModbusAddress);

                                            res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                                    ServiceIds.ParametersManager,
                                                    PMServicesType.UserValueToRAMValueWithFormatService,
                                                    parameterValueAttribute, switchingParameterAttribute.AsDisplayedValue());
                                        }
                                    }
                                    else
                                    {
                                        res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                               ServiceIds.ParametersManager,
                                                   PMServicesType.UserValueToRAMValueWithFormatService,
                                                   parameterValueAttribute, sxyzControlInfo.Value.ToString());
                                    }

                                    if (res != null && res.Length > 0 && res[0] != null)
                                    {
                                        // The formatted text is returned as the control's new
                                        // display value.
                                        return res[0].ToString();
                                    }
                                }
                                else
                                {
                                    // invalid numbers entered into the text boxes and configuration values exceeding numeric bounds
                                    sxyzControlInfo.Value = prevSxyzModbusAddress;
                                    // A non-integer conversion result is rolled back the same way
                                    // as an out-of-range one, and the formatted previous value is
                                    // returned.
                                    int.TryParse(prevSxyzModbusAddress, NumberStyles.Integer, CultureInfo.InvariantCulture, out sxyzModbusAddress);

                                    if (switchingParameterAttribute != null)
                                    {
                                        if (String.Equals(switchingParameterAttribute.AsObject().ToString(), sxyzControlInfo.Value.ToString().Trim()))
                                        {
                                            res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                                    ServiceIds.ParametersManager,
                                                    PMServicesType.UserValueToRAMValueWithFormatService,
                                                    parameterValueAttribute, sxyzControlInfo.Value.ToString().Trim());
                                        }
                                        else
                                        {
                                            switchingParameterAttribute.ChangeFrom(this, sxyzModbusAddress);

                                            res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                                    ServiceIds.ParametersManager,
                                                    PMServicesType.UserValueToRAMValueWithFormatService,
                                                    parameterValueAttribute, switchingParameterAttribute.AsDisplayedValue());
                                        }
                                    }
                                    else
                                    {
                                        res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                            ServiceIds.ParametersManager,
                                                PMServicesType.UserValueToRAMValueWithFormatService,
                                                parameterValueAttribute, sxyzControlInfo.Value.ToString());
                                    }
                                    
                                    if (res != null && res.Length > 0 && res[0] != null)
                                    {
                                        return res[0].ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Null is returned when any lookup fails or when no service call produced a value.
            return null;
        }

        /// <summary>
        /// Returns the switching parameter value to be shown in the control.
        /// </summary>
        /// <param name="controlInfo">Switching parameter control information.</param>
        /// <returns>Value to be shown in the control.</returns>
        public object GetEditModeValue(SketchviewControlInfo controlInfo)
        {
            if (controlInfo != null)
            {
                // Decodes the set-specific control id built in AddSwitchingParameter or
                // UpdateSwitchingParameterOnValueChange. There can be 3 Sxyz controls for one AD
                // control, and the set picks one.
                SwitchingParameterDetails switchingParameterDetails = new SwitchingParameterDetails(controlInfo.Id);
                string adxxId;
                SketchviewControlInfo adxxControlInfo;
                if (switchingParmetersADxxMapping.TryGetValue(switchingParameterDetails.ControlName, out adxxId) &&
                    sketchviewControlsInfo.TryGetValue(adxxId, out adxxControlInfo))
                {
                    // There can be 3 setXyzPy for a single Sxyz. Need to identify the controlId of the setXyzPy
                    string xyzControlId = Utilities.BuildSxyzControlName(switchingParameterDetails.ActiveSet, adxxId);
                    SketchviewControlInfo xyzControlInfo;
                    if (sketchviewControlsInfo.TryGetValue(xyzControlId, out xyzControlInfo))
                    {
                        IAttribute parameterValueAttribute =
                            GetAttributeOfParameterFromRAM(controlInfo.ParameterCode, AttributeNames.Value);
                        if (parameterValueAttribute != null)
                        {
                            IAttribute sxyzValueAttribute =
                                GetAttributeOfParameterFromRAM(xyzControlInfo.ParameterCode, AttributeNames.Value);
                            // The Sxyz RAM value is the address that this set currently selects.
                            string modbusAddress = sxyzValueAttribute.AsObject().ToString().Trim();

                            IParameter parameter;

                            // Update RAM value of the switching parameter using the configuration.
                            if (switchingConfiguration != null)
                            {
                                parameter = switchingConfiguration.GetParameter(controlInfo.ParameterCode + SwitchingParameterSuffix);
                                if (parameter != null)
                                {
                                    IExtendedAttribute switchingParameterAttribute = parameter.GetAttribute(AttributeNames.Value);
                                    int modbusAddressInt;
                                    if (switchingParameterAttribute != null && int.TryParse(modbusAddress, NumberStyles.Integer, CultureInfo.InvariantCulture, out modbusAddressInt))
                                    {
                                        // The address is narrowed to short when the setting
                                        // parameter's value attribute is an Int16 mixed attribute;
                                        // otherwise it is passed as int.
                                        if (parameterValueAttribute is Int16MixedAttribute)
                                        {
                                            switchingParameterAttribute.ChangeFrom(this, (short)modbusAddressInt);
                                        }
                                        else
                                        {
                                            switchingParameterAttribute.ChangeFrom(this, modbusAddressInt);
                                        }

                                        // The configuration's displayed value replaces the raw
                                        // address text as the input to the conversion below.
                                        modbusAddress = switchingParameterAttribute.AsDisplayedValue();
                                    }
                                }
                            }

                            // The present value is converted to the switching parameter value.
                            object[] res =
                                businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                    ServiceIds.ParametersManager,
                                    PMServicesType.ConvertUserValueOfBoundCheckedValue, parameterValueAttribute,
                                    modbusAddress);
                            if (res != null && res.Length > 0 && res[0] != null)
                            {
                                string value = res[0].ToString();
                                // Text boxes get the value without its unit, matching the input
                                // that WriteEditModeValue expects.
                                if (controlInfo.ValueControlType == ValueControlType.TextBox)
                                {
                                    return Utilities.GetValueWithoutUnit(value);
                                }

                                return value;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Mark a parameter as Validated/ Un-Validated.
        /// </summary>
        /// <param name="controlInfo">Control Information Object. <see cref="SketchviewControlInfo"/>.</param>
        /// <param name="controlNotValidated">If true, the parameter should mark as Un-Validated, otherwise mark as Validated.</param>
        public void MarkParameterValidatedStatusChanged(SketchviewControlInfo controlInfo, bool controlNotValidated)
        {
            if (controlInfo != null)
            {
                // Uses the same control-id decoding and Sxyz lookup as GetEditModeValue.
                SwitchingParameterDetails switchingParameterDetails = new SwitchingParameterDetails(controlInfo.Id);
                string adxxId;
                SketchviewControlInfo adxxControlInfo;
                if (switchingParmetersADxxMapping.TryGetValue(switchingParameterDetails.ControlName, out adxxId) &&
                    sketchviewControlsInfo.TryGetValue(adxxId, out adxxControlInfo))
                {
                    // There can be 3 setXyzPy for a single Sxyz. Need to identify the controlId of the setXyzPy
                    string xyzControlId = Utilities.BuildSxyzControlName(switchingParameterDetails.ActiveSet, adxxId);
                    SketchviewControlInfo xyzControlInfo;
                    if (sketchviewControlsInfo.TryGetValue(xyzControlId, out xyzControlInfo))
                    {
                        IAttribute parameterValueAttribute =
                            GetAttributeOfParameterFromRAM(controlInfo.ParameterCode, AttributeNames.Value);
                        if (parameterValueAttribute != null)
                        {
                            IAttribute attribute = GetAttributeOfParameterFromActiveConf(
                                controlInfo.ParameterCode, AttributeNames.Editing);
                            if (attribute != null)
                            {
                                // The Editing attribute of the active configuration receives the
                                // flag; true marks the parameter as not validated.
                                attribute.ChangeFrom(this, controlNotValidated);

                                // The control value is reformatted from the Sxyz control's stored
                                // value. Unlike RestorePreviouslyValidatedNumericValue, nothing is
                                // sent to the HMI here.
                                object[] res =
                                    businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                        ServiceIds.ParametersManager,
                                        PMServicesType.UserValueToRAMValueWithFormatService, parameterValueAttribute,
                                        xyzControlInfo.Value.ToString());
                                if (res != null && res.Length > 0 && res[0] != null)
                                {
                                    controlInfo.Value = res[0];
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the control previously validated numeric value.
        /// </summary>
        /// <param name="controlInfo">Sketchview control information.</param>
        public void RestorePreviouslyValidatedNumericValue(SketchviewControlInfo controlInfo)
        {
            if (controlInfo != null)
            {
                SwitchingParameterDetails switchingParameterDetails = new SwitchingParameterDetails(controlInfo.Id);
                string adxxId;
                SketchviewControlInfo adxxControlInfo;
                if (switchingParmetersADxxMapping.TryGetValue(switchingParameterDetails.ControlName, out adxxId) &&
                    sketchviewControlsInfo.TryGetValue(adxxId, out adxxControlInfo))
                {
                    // There can be 3 setXyzPy for a single Sxyz. Need to identify the controlId of the setXyzPy
                    string xyzControlId = Utilities.BuildSxyzControlName(switchingParameterDetails.ActiveSet, adxxId);
                    SketchviewControlInfo xyzControlInfo;
                    if (sketchviewControlsInfo.TryGetValue(xyzControlId, out xyzControlInfo))
                    {
                        IAttribute parameterValueAttribute =
                            GetAttributeOfParameterFromRAM(controlInfo.ParameterCode, AttributeNames.Value);
                        if (parameterValueAttribute != null)
                        {
                            IAttribute attribute = GetAttributeOfParameterFromActiveConf(
                                controlInfo.ParameterCode, AttributeNames.Editing);
                            if (attribute != null)
                            {
                                // Clearing the Editing flag marks the parameter as validated again
                                // before the stored value is restored.
                                attribute.ChangeFrom(this, false);

                                object[] res =
                                    businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                        ServiceIds.ParametersManager,
                                        PMServicesType.UserValueToRAMValueWithFormatService, parameterValueAttribute,
                                        xyzControlInfo.Value.ToString());
                                if (res != null && res.Length > 0 && res[0] != null)
                                {
                                    controlInfo.Value = res[0];

                                    // Set the control value in the HMI
                                    // Revert value back to previous valid value.
                                    SendInfoToHMI("SetControlValue", controlInfo);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the switching parameter sketchview control name.
        /// </summary>
        /// <param name="switchingParameterId">Switching parameter id.</param>
        /// <param name="parameterSet">Switching parameter set number.</param>
        /// <returns>Sketchview control name corresponding to the switching parameter control.</returns>
        private static string BuildSwitchingParameterControlName(
            string switchingParameterId, ParameterSet parameterSet)
        {
            // Uses the set's numeric enum value, not its name. For example, id "Abc" with a set
            // whose value is 2 gives "abcSketchviewUserControl_SwitchingParameter_Set2", which
            // SwitchingParameterDetails parses back.
            return string.Format(
                "{0}{1}{2}_Set{3}", switchingParameterId.ToLowerInvariant(),
                SketchviewUserControlBaseName, SwitchingParameterSuffix, (int)parameterSet);
        }

        /// <summary>
        /// Builds the switching parameter sketchview control name.
        /// </summary>
        /// <param name="switchingParameterId">Switching parameter id.</param>
        /// <param name="setNumberAsString">Set number.</param>
        /// <returns>Sketchview control name corresponding to the switching parameter control.</returns>
        private static string BuildSwitchingParameterControlName(
            string switchingParameterId, string setNumberAsString)
        {
            // Takes the set digit as text, as captured by the Sxyz pattern in
            // UpdateSwitchingParameterOnValueChange, so the id has the same shape as the enum
            // overload's.
            return string.Format(
                "{0}{1}{2}_Set{3}", switchingParameterId.ToLowerInvariant(),
                SketchviewUserControlBaseName, SwitchingParameterSuffix, setNumberAsString);
        }

        /// <summary>
        /// Returns this instance of <see cref="string"/> value of ShortLabel attribute of <paramref name="parameter"/>.
        /// </summary>
        /// <param name="parameter">The setting parameter instance.</param>
        /// <returns>The value of ShortLabel attribute of <paramref name="parameter"/>.</returns>
        private static string GetParameterShortLabelString(IParameter parameter)
        {
            // An empty string is returned only for a null parameter.
            string shortLabel = string.Empty;
            if (parameter != null)
            {
                IExtendedAttribute parameterShortLabelAttribute = parameter.GetAttribute(AttributeNames.ShortLabel);
                if (parameterShortLabelAttribute != null && !string.IsNullOrEmpty(parameterShortLabelAttribute.AsString()))
                {
                    // The " : " separator is what GetParameterCode splits on. A missing or empty
                    // short label falls back to the id alone, which also round-trips through
                    // GetParameterCode.
                    shortLabel = string.Format(CultureInfo.InvariantCulture, "{0} : {1}", parameter.Id, parameterShortLabelAttribute.AsString());
                }
                else
                {
                    shortLabel = parameter.Id;
                }
            }

            return shortLabel;
        }

        /// <summary>
        /// Extract and return parameter code from the displayed setting parameter short label.
        /// </summary>
        /// <param name="displayedShortLabel">Setting parameter short label with the format "parameter code : short label"</param>
        /// <returns>return parameter code from the displayed setting parameter short label.</returns>
        private static string GetParameterCode(String displayedShortLabel)
        {
            // Text before the first colon is the code. A label without a colon is returned whole,
            // trimmed.
            return displayedShortLabel.Split(':')[0].Trim();
        }

        /// <summary>
        /// Check whether the given string is a switching parameter.
        /// </summary>
        /// <param name="parameterId">Parameter id to check.</param>
        /// <returns>Returns <c>true</c> if <paramref name="parameterId"/> is a valid switching parameter, otherwise <c>false</c>.</returns>
        private static bool IsSwitchingParameter(string parameterId)
        {
            bool isSxyz = false;
            if (!string.IsNullOrEmpty(parameterId))
            {
                // Matches S or s, a set digit 1 to 3, then a number from 00 to 19. For example,
                // "S205" matches, while "S120" does not because its second digit is 2.
                const string SxyzRegexExpression = @"^(s|S)[1-3][0-1][0-9]$";
                Regex sxyzRegex = new Regex(SxyzRegexExpression, RegexOptions.Compiled);
                isSxyz = sxyzRegex.IsMatch(parameterId);
            }

            return isSxyz;
        }

        /// <summary>
        /// Highlight the icons of the parameter set containing the ADxx parameters.
        /// </summary>
        private void HighlightParameterSet()
        {
            // A value that does not parse as an integer sends nothing. Otherwise the number is
            // cast to a set and sent for highlighting.
            object res = activeParameterSetAttribute.AsObject();
            int activeSetNumber;
            if (int.TryParse(res.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out activeSetNumber))
            {
                ParameterSet parameterSet = (ParameterSet)activeSetNumber;
                SendInfoToHMI("HighlightActiveParameterSet", parameterSet);
            }
        }

        /// <summary>
        /// Gets the control id of assigned parameter.
        /// </summary>
        /// <param name="assignedParameterId">Assigned parameter Id.</param>
        /// <returns>Control Id of the assigned parameter.</returns>
        private string GetADxxControlIdOfAssignedParameter(string assignedParameterId)
        {
            // Only controls whose code starts with AD, in any case, and whose value parses as an
            // integer are compared. The first one whose value equals the parameter's modbus
            // address wins; for example, an AD control showing 3000 matches a parameter mapped to
            // 3000.
            foreach (SketchviewControlInfo controlInfo in sketchviewControlsInfo.Values)
            {
                int controlAddress;
                int assignedAddress;
                if (controlInfo.ParameterCode.StartsWith("AD", StringComparison.OrdinalIgnoreCase) && int.TryParse(controlInfo.Value.ToString(), out controlAddress) && parameterIdModbusAddressMapping.TryGetValue(assignedParameterId, out assignedAddress) && assignedAddress == controlAddress)
                {
                    return controlInfo.Id;
                }
            }

            // Returned when no AD control holds that address, or when the parameter has no known
            // modbus address. Used as a key, it finds no control.
            return string.Empty;
        }

        /// <summary>
        /// Check whether the newly assigned numeric parameter id within range limits
        /// </summary>
        /// <param name="controlInfo">Control Info Object <see cref="SketchviewControlInfo"/>.</param>
        /// <returns> true if parameter is within its range, false otherwise</returns>
        private bool IsNumericValueWithinRange(SketchviewControlInfo controlInfo)
        {
            // Uses the RAM value attribute of the control's parameter to check the control's
            // current value.
            IAttribute parameterValueAttribute = GetAttributeOfParameterFromRAM(controlInfo.ParameterCode, AttributeNames.Value);
            
            object[] longValueModbusAddressWithinRangeRes =
            businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                ServiceIds.ParametersManager,
                PMServicesType.IsNumericValueWithinRange, parameterValueAttribute,
                controlInfo.Value.ToString());
            // Only a boolean true result counts as within range; a missing, non-boolean or false
            // result returns false.
            if (longValueModbusAddressWithinRangeRes != null && longValueModbusAddressWithinRangeRes.Length > 0 && 
                    longValueModbusAddressWithinRangeRes[0] != null && longValueModbusAddressWithinRangeRes[0] is bool &&
                    (bool)longValueModbusAddressWithinRangeRes[0])
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// When a setting parameter is changed, related switching parameters needs accordingly updation.
        /// </summary>
        /// <param name="controlInfo">Control information of changed setting parameter.</param>
        private void UpdateSwitchingParameterOnValueChange(SketchviewControlInfo controlInfo)
        {
            if (!string.IsNullOrEmpty(controlInfo.ParameterCode) && switchingParmetersADxxMapping != null)
            {
                // Splits an Sxyz code into the set digit and the AD number. For example, "S205"
                // gives set "2" and "AD05". A code that does not match leaves both groups empty,
                // giving "AD" and an empty set, which match nothing below.
                const string SxyzRegExpression = @"^(s|S)(?<Set>[1-3])(?<ADxx>[0-1][0-9])$";
                Regex sxyzRegex = new Regex(SxyzRegExpression, RegexOptions.Compiled);
                Match match = sxyzRegex.Match(controlInfo.ParameterCode);
                string setNumber = match.Groups["Set"].Value;
                string adxxParameterCode = string.Format("AD{0}", match.Groups["ADxx"].Value);

                SketchviewControlInfo adxxInfo = null;
                string switchingControlId = string.Empty;

                // The loop leaves adxxInfo and switchingControlId set from the last entry it
                // visited, even when no entry matched. That is why the condition below compares
                // the parameter code again before anything is written.
                foreach (var item in switchingParmetersADxxMapping)
                {
                    switchingControlId = item.Key;
                    string adxxControlId = item.Value;
                    if (sketchviewControlsInfo.TryGetValue(adxxControlId, out adxxInfo)
                        && string.Equals(adxxInfo.ParameterCode, adxxParameterCode))
                    {
                        break;
                    }
                }

                // Besides confirming the match, the last test skips a set whose assignment is
                // still pending in the user-added list, so a pending write is not overwritten with
                // the old RAM value.
                if (adxxInfo != null &&
                    switchingParmetersADxxMapping.ContainsKey(switchingControlId) &&
                    string.Equals(
                        switchingParmetersADxxMapping[switchingControlId], adxxInfo.Id) &&
                    string.Equals(adxxParameterCode, adxxInfo.ParameterCode) &&
                    !userAddedADxxParameterIds.Contains(adxxParameterCode + "_Set" + setNumber))
                {
                    IAttribute activeAttribute =
                        GetAttributeOfParameterFromRAM(controlInfo.ParameterCode, AttributeNames.Value);
                    // The control's value becomes the raw Sxyz RAM value, which is the address
                    // selected for this set.
                    controlInfo.Value = activeAttribute.AsObject();

                    SketchviewControlInfo switchingControlInfo;
                    if (switchingParameters.TryGetValue(switchingControlId, out switchingControlInfo))
                    {
                        IAttribute targetAttribute =
                            GetAttributeOfParameterFromRAM(switchingControlInfo.ParameterCode, AttributeNames.Value);
                        if (targetAttribute != null)
                        {
                            // Update RAM value of the switching parameter using the configuration.
                            object[] res = null;
                            bool handledByConfiguration = false;

                            if (switchingConfiguration != null)
                            {
                                IParameter parameter = switchingConfiguration.GetParameter(switchingControlInfo.ParameterCode + SwitchingParameterSuffix);
                                if (parameter != null)
                                {
                                    IExtendedAttribute switchingParameterAttribute = parameter.GetAttribute(AttributeNames.Value);
                                    int controlInfoValueModbusAddress;
                                    if (switchingParameterAttribute != null)
                                    {
                                        // Once a configuration attribute exists, the fallback
                                        // below is skipped. If the value is not an integer, res
                                        // stays null and no update is sent.
                                        handledByConfiguration = true;
                                        if (int.TryParse(controlInfo.Value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out controlInfoValueModbusAddress))
                                        {
                                            // The address is narrowed to short when the target is
                                            // an Int16 mixed attribute, matching GetEditModeValue.
                                            if (targetAttribute is Int16MixedAttribute)
                                            {
                                                switchingParameterAttribute.ChangeFrom(this, (short)controlInfoValueModbusAddress);
                                            }
                                            else
                                            {
                                                switchingParameterAttribute.ChangeFrom(this, controlInfoValueModbusAddress);
                                            }

                                            // The configuration's displayed value is what gets
                                            // formatted into the switching control's value.
                                            controlInfo.Value = switchingParameterAttribute.AsDisplayedValue();
                                            res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                                    ServiceIds.ParametersManager,
                                                    PMServicesType.UserValueToRAMValueWithFormatService,
                                                    targetAttribute, controlInfo.Value.ToString());
                                        }
                                    }
                                }
                            }

                            // Update RAM value of switching parameter without configuration.
                            if (!handledByConfiguration)
                            {
                                // Without a configuration attribute, the raw value is formatted
                                // directly.
                                res = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                                        ServiceIds.ParametersManager,
                                        PMServicesType.UserValueToRAMValueWithFormatService,
                                        targetAttribute, controlInfo.Value.ToString());
                            }

                            if (res != null && res.Length > 0 && res[0] != null)
                            {
                                IAttribute readOnlyAttribute =
                                    GetAttributeOfParameterFromRAM(
                                        switchingControlInfo.ParameterCode, AttributeNames.ReadOnly);
                                if (readOnlyAttribute != null)
                                {
                                    // The enabled state is recomputed with the same read-only and
                                    // forced-local rule as in AddSwitchingParameter.
                                    switchingControlInfo.ValueControlEnabled = !readOnlyAttribute.AsBoolean();
                                    if (Online)
                                    {
                                        switchingControlInfo.ValueControlEnabled &= !forcedLocalAttribute.AsBoolean();
                                    }
                                }

                                Collection<string> possibleValuesOfTargetAttribute = GetPossibleValuesOfEditionAttribute(targetAttribute);
                                // Enum items are refreshed only for text boxes that already have
                                // items and only when the possible values changed.
                                if (switchingControlInfo.ValueControlType == ValueControlType.TextBox &&
                                    possibleValuesOfTargetAttribute != null && switchingControlInfo.EnumItems != null)
                                {
                                    if (!Utilities.AreEnumItemsEqual(possibleValuesOfTargetAttribute, switchingControlInfo.EnumItems))
                                    {
                                        switchingControlInfo.EnumItems = possibleValuesOfTargetAttribute;
                                    }
                                }

                                switchingControlInfo.Value = res[0];

                                // Set value, available enum items
                                SketchviewControlInfo newInfo = new SketchviewControlInfo
                                {
                                    EnumItems = switchingControlInfo.EnumItems,
                                    ParameterCode = switchingControlInfo.ParameterCode,
                                    Value = switchingControlInfo.Value,
                                    ValueControlEnabled = switchingControlInfo.ValueControlEnabled,
                                    ValueControlType = switchingControlInfo.ValueControlType
                                };
                                newInfo.Id = BuildSwitchingParameterControlName(switchingControlInfo.ParameterCode, setNumber);
                                SendInfoToHMI("SetControlValue", newInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the control value changes, related controls sxyzP also changes.
        /// </summary>
        /// <param name="parameterSet">Associated switching parameter set number.</param>
        /// <param name="adxxControlId">ADxx control id.</param>
        private void UpdateSwitchingParameterOnDependencyChange(ParameterSet parameterSet, string adxxControlId)
        {
            // related switching parameter
            SketchviewControlInfo controlInfo;
            // Finds this set's Sxyz control for the given AD control; a missing control leaves
            // nothing to update.
            string id = Utilities.BuildSxyzControlName(parameterSet, adxxControlId);
            if (sketchviewControlsInfo.TryGetValue(id, out controlInfo))
            {
                UpdateSwitchingParameterOnValueChange(controlInfo);
            }
        }

        /// <summary>
        /// Update HMI control value on control change event.
        /// </summary>
        /// <param name="controlInfo">Updated control.</param>
        private void UpdateOnValueChange(SketchviewControlInfo controlInfo)
        {
            // setping parameters change triggeres the switching parameter change
            if (IsSwitchingParameter(controlInfo.ParameterCode))
            {
                // Any other parameter code is ignored here.
                UpdateSwitchingParameterOnValueChange(controlInfo);
            }
        }

        /// <summary>
        /// Update HMI control on decimal number change event.
        /// </summary>
        /// <param name="id">Id of the updated control.</param>
        private void UpdateOnDecimalNumberChange(string id)
        {
            // The id before the DecimalNumber suffix is the switching control id. The test below
            // requires it to be registered and mapped to an existing AD control.
            string controlId = id.Substring(0, id.IndexOf(AttributeSuffix.DecimalNumber, StringComparison.InvariantCulture));
            SketchviewControlInfo controlInfo;
            string adxxControlId;
            if (switchingParameters != null && switchingParameters.ContainsKey(controlId) && switchingParmetersADxxMapping.TryGetValue(controlId, out adxxControlId) && sketchviewControlsInfo.TryGetValue(adxxControlId, out controlInfo))
            {
                // on dxxPy, update Sxyz on Change (SxyzP will correspond to one of Set_1xy, Set_2xy and Set_3xy. could be all, could be 2, or 1)
                UpdateSwitchingParameterOnDependencyChange(ParameterSet.Set1, adxxControlId);
                UpdateSwitchingParameterOnDependencyChange(ParameterSet.Set2, adxxControlId);
                UpdateSwitchingParameterOnDependencyChange(ParameterSet.Set3, adxxControlId);
            }
        }

        /// <summary>
        /// Update HMI control on ReadOnly change event.
        /// </summary>
        /// <param name="newValue">array of new values.</param>
        /// <param name="id">Id of the updated control.</param>
        private void UpdateOnReadOnlyChange(object newValue, string id)
        {
            SketchviewControlInfo controlInfo;
            // The suffix is located without regard to case, and the text before it must name a
            // registered switching control.
            string controlId = id.Substring(0, id.IndexOf(AttributeSuffix.ReadOnly, StringComparison.InvariantCultureIgnoreCase));

            // If control info is not null then notification for a control from HMI so re-write the HMI control values.
            if (!string.IsNullOrEmpty(controlId) && switchingParameters != null && switchingParameters.TryGetValue(controlId, out controlInfo)
                && !string.IsNullOrEmpty(controlInfo.ParameterCode) && newValue is bool)
            {
                // Only a boolean new value is applied. Enabled means not read-only and, while
                // online, not forced local.
                controlInfo.ValueControlEnabled = !(bool)newValue;
                if (Online)
                {
                    controlInfo.ValueControlEnabled &= !forcedLocalAttribute.AsBoolean();
                }

                // Set value
                SketchviewControlInfo newInfo = new SketchviewControlInfo { ParameterCode = controlInfo.ParameterCode, ValueControlEnabled = controlInfo.ValueControlEnabled, Id = string.Format("{0}{1}", controlInfo.Id, AttributeSuffix.ReadOnly) };
                // The HMI is addressed through the read-only id, so this updates only the enabled
                // state of the control.
                SendInfoToHMI("SetControlValue", newInfo);
            }
        }

        /// <summary>
        /// On active switching parameter active set, need to highlight all corresponding setting parameters
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="attribute">Attribute which value is changed.</param>
        private void OnActiveParameterSetAttributeValueChanged(
            object sender, IAttribute attribute)
        {
            // Re-sends the highlight for every change of the active set.
            HighlightParameterSet();
        }

        /// <summary>
        ///  On duty force set to ON, control values on sketchview switching screen are set in HMI to READ ONLY 
        ///  On withdraw ON, control values on sketchview switching screen are set in HMI to READ WRITE 
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="attribute">Attribute which value is changed.</param>
        private void OnForcedLocalAttributeValueChanged(object sender, IAttribute attribute)
        {
            // Nothing is sent before the first switching parameter is added.
            if (switchingParameters == null)
            {
                return;
            }

            // Set value
            bool forcedLocalEnabled = attribute.AsBoolean();
            SketchviewControlInfo newInfo;
            foreach (SketchviewControlInfo controlInfo in switchingParameters.Values)
            {
                // Each control gets two messages: first its stored enabled state, then the
                // forced-local state. For example, while offline, the second message disables the
                // control regardless of its stored state.
                newInfo = new SketchviewControlInfo { ParameterCode = controlInfo.ParameterCode, ValueControlEnabled = controlInfo.ValueControlEnabled, Id = string.Format("{0}{1}", controlInfo.Id, AttributeSuffix.ReadOnly) };
                SendInfoToHMI("SetControlValue", newInfo);

                // Only the HMI is updated; the stored ValueControlEnabled of each control is left
                // unchanged.
                newInfo.ValueControlEnabled = Online && !forcedLocalEnabled;
                SendInfoToHMI("SetControlValue", newInfo);
            }
        }

        /// <summary>
        /// Details of the switching parameter.
        /// </summary>
        private class SwitchingParameterDetails
        {
            /// <summary>
            /// Pattern of a switching parameter control name with its set number.
            /// </summary>
            private const string SwitchingParameterNamePattern =
                "(?<SwitchingParameterName>\\w*_SwitchingParameter)_Set(?<SetNumber>\\d*)";

            /// <summary>
            /// Regular expression pattern corresponding to the switching parameter.
            /// </summary>
            private static readonly Regex SwitchingParameterRegex;

            /// <summary>
            /// Initializes static members of the <see cref="SwitchingParameterDetails"/> class.
            /// </summary>
            static SwitchingParameterDetails()
            {
                // The pattern is compiled once and shared by all instances.
                SwitchingParameterRegex = new Regex(SwitchingParameterNamePattern, RegexOptions.Compiled);
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="SwitchingParameterDetails"/> class.
            /// </summary>
            /// <param name="controlId">Switching parameter control id.</param>
            public SwitchingParameterDetails(string controlId)
            {
                // An empty id leaves ControlName null and ActiveSet at its default.
                if (string.IsNullOrEmpty(controlId))
                {
                    return;
                }

                // The pattern is not anchored, and \w* also takes underscores. For example,
                // "abcSketchviewUserControl_SwitchingParameter_Set3" gives ControlName
                // "abcSketchviewUserControl_SwitchingParameter" and set 3. An id that does not
                // match gives empty groups.
                Match match = SwitchingParameterRegex.Match(controlId);
                string setNumber = match.Groups["SetNumber"].Value;
                int activeSetNumber;
                // An empty or non-numeric set number leaves ActiveSet at its default value.
                if (int.TryParse(setNumber, NumberStyles.Integer, CultureInfo.InvariantCulture, out activeSetNumber))
                {
                    ActiveSet = (ParameterSet)activeSetNumber;
                }

                // For a match, this is the switching control id without the set suffix, which is
                // the key used in the AD mapping.
                ControlName = match.Groups["SwitchingParameterName"].Value;
            }

            /// <summary>
            /// Gets the switching parameter name.
            /// </summary>
            public string ControlName { get; private set; }

            /// <summary>
            /// Gets the active set of the switching parameter.
            /// </summary>
            public ParameterSet ActiveSet { get; private set; }
        }
    }
}
