/*
 * Connects a panel of drive controls to the device parameter model and keeps both sides in step.
 * Initialize finds the model's RAM configuration and the drive state attributes, then registers
 * presenter links: one per control value plus read-only, range and decimal-count links, and one
 * per parameter whose allowed values include LI1. Linked-data notifications come back through
 * OnNotificationLinkedDataHasChanged, which picks an update routine by the id's exact match,
 * prefix or suffix; each routine rebuilds the control info and sends it to the HMI as
 * "SetControlValue". Reads go to the RAM configuration, while writes and the editing flag go to
 * the active configuration when the drive is online. Every value conversion, write and range check
 * is done by calling the ParametersManager internal service through the kernel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ATV71SketchviewCommon;
using DD.SysDev.Architecture;
using GUIDeviceLibrary.SafetyPopup;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Model;
using UIMessagesLibrary.UISpecificMessages;

namespace ATV71SketchviewModel
{
    /// <summary>
    /// Implements IAsynchronousServiceLauncher so that it can be passed as the owner when
    /// ExecuteAsynchronousDeviceService launches autotune.
    /// </summary>
    class ATV71SketchViewBusinessModel : IAsynchronousServiceLauncher
    {
        /// <summary>
        /// Prefix of the link ids for parameters whose allowed values include LI1, followed by the
        /// parameter id. OnNotificationLinkedDataHasChanged strips it again to find the parameter.
        /// </summary>
        private const string ParametersAssignableToLIPrefix = "ParametersAssignableToLI_";

        /// <summary>
        /// Path of a drive state attribute, with the state id as {0}.
        /// </summary>
        private const string DriveStatePathFormat = "MDL#Environment|CFG#SketchviewStates|PRM#DriveState|ATB#{0}";

        /// <summary>
        /// Exact, case-sensitive text that the Synchronized drive state must show for Online to be
        /// true.
        /// </summary>
        protected const string SynchronizedYes = "YES";
        protected readonly ATV71SketchviewBusinessPresenter businessPresenter;
        /// <summary>
        /// Composite format built in Initialize from the parameter model id. Its {0} takes a
        /// parameter id and the result points at that parameter's Value attribute in the RAM
        /// configuration.
        /// </summary>
        private string valueAttributePathFormat;
        /// <summary>
        /// Name of the configuration that online writes go to. It is null until the
        /// ActiveConfiguration attribute is read, and it is refreshed whenever that attribute
        /// changes.
        /// </summary>
        private string activeConfigurationName;
        protected IConfiguration ramConfiguration;
        protected IModel deviceModel;
        /// <summary>
        /// Controls of the panel, keyed by the same id that the presenter uses as the link id of
        /// the control's value.
        /// </summary>
        protected Dictionary<string, SketchviewControlInfo> sketchviewControlsInfo;
        private SafetyMessages safetyMessages;
        private IAttribute activeConfigAttribute;
        protected UInt32EnumAttribute synchronizedAttribute;
        protected IAttribute motorRunningAttribute;
        private IAttribute autotuneEnabledAttribute;
        protected IAttribute forcedLocalAttribute;
        /// <summary>
        /// Filled by RetreiveParametersAssignableToLIs during Initialize and null before that, so
        /// the LI link and unlink loops only work after a successful Initialize.
        /// </summary>
        private IList<string> parameterIdsAssignableToLIs;
        private IDeviceBrick deviceBrick;
        /// <summary>
        /// PR2 and PR4 activation states are both needed: their handlers are registered only when
        /// both attributes exist, because the PR2 handler reports both states.
        /// </summary>
        private IAttribute pr2ActivationAttribute;
        private IAttribute pr4ActivationAttribute;

        /// <summary>
        /// Only keeps the presenter. No model access is possible until Initialize has returned
        /// true.
        /// </summary>
        public ATV71SketchViewBusinessModel(ATV71SketchviewBusinessPresenter businessPresenter)
        {
            this.businessPresenter = businessPresenter;
        }

        /// <summary>
        /// Keeps the panel's controls, takes the device model, its RAM configuration, the device and
        /// the drive state attributes from the kernel, links the parameters and arms the state
        /// notifications. Returns false, having done nothing, when the controls are null or the
        /// parameter model or its RAM configuration cannot be found.
        /// </summary>
        public bool Initialize(Dictionary<string, SketchviewControlInfo> controlsInfo)
        {
            // The parameter model is reached through a kernel element id made of the domain id and
            // a fixed suffix. The same id later forms the base of valueAttributePathFormat.
            IKernel kernel = businessPresenter.Kernel;
            string parameterModelId = string.Concat(
                kernel.DomainId, "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");
            ParametersManagerBrick pmBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(parameterModelId);
            IModel model = pmBrick != null ? pmBrick.parameterManagerPort.GetModel("Device") : null;
            IConfiguration configuration = model != null ? model.GetConfiguration("RAM") : null;
            // The null-propagating lookups above mean a non-null configuration implies that
            // pmBrick and model are also non-null. That is what makes the later
            // GetDriveStateAttribute calls on pmBrick possible.
            if (controlsInfo == null || configuration == null)
            {
                return false;
            }

            sketchviewControlsInfo = controlsInfo;
            deviceModel = model;
            ramConfiguration = configuration;
            // May come back null. ExecuteAutotune checks for that, and WriteEditModeValue reads it
            // only for a forced write of an unchanged value.
            deviceBrick = kernel.ElementsProvider.GetElement<IDeviceBrick>(kernel.DomainId + "#SystemDeviceModule");
            activeConfigAttribute = GetDriveStateAttribute(pmBrick, "ActiveConfiguration");
            synchronizedAttribute = GetDriveStateAttribute(pmBrick, "Synchronized") as UInt32EnumAttribute;
            motorRunningAttribute = GetDriveStateAttribute(pmBrick, "MotorRunning");
            autotuneEnabledAttribute = GetDriveStateAttribute(pmBrick, "AutotuneEnabled");
            forcedLocalAttribute = GetDriveStateAttribute(pmBrick, "ForcedLocal");
            pr2ActivationAttribute = GetDriveStateAttribute(pmBrick, "PR2Activation");
            pr4ActivationAttribute = GetDriveStateAttribute(pmBrick, "PR4Activation");
            valueAttributePathFormat = parameterModelId + "|MDL#Device|CFG#RAM|PRM#{0}|ATB#Value";
            // Safety messages are loaded from a TSV file next to the application binaries and
            // later looked up by parameter id in GetSafetyMessage.
            safetyMessages = new SafetyMessages(System.IO.Path.Combine(AppContext.BaseDirectory, "SafetyMessages.tsv"));

            // The steps run in this order for a reason. The configuration name is resolved first,
            // labels are set before any HMI update, and RetreiveParametersAssignableToLIs must
            // build its list before LinkLIAssignableParameters walks it.
            UpdateActiveConfigurationName();
            SetLongLabels();
            RetreiveParametersAssignableToLIs();
            LinkDeviceParameters();
            LinkLIAssignableParameters();

            // The handlers removed again in UnregisterValueChangedHandlers, then the motor running one.
            if (activeConfigAttribute != null)
            {
                activeConfigAttribute.ValueChanged += OnActiveConfigurationValueChanged;
            }

            if (autotuneEnabledAttribute != null)
            {
                autotuneEnabledAttribute.ValueChanged += OnAutotuneEnabledAttributeValueChanged;
            }

            if (forcedLocalAttribute != null)
            {
                forcedLocalAttribute.ValueChanged += OnForcedLocalAttributeValueChanged;
            }

            if (pr2ActivationAttribute != null && pr4ActivationAttribute != null)
            {
                pr2ActivationAttribute.ValueChanged += OnPR2ActivationAttributeValueChanged;
                pr4ActivationAttribute.ValueChanged += OnPR4ActivationAttributeValueChanged;
            }

            if (motorRunningAttribute != null)
            {
                motorRunningAttribute.ValueChanged += OnMotorRunningAttributeValueChanged;
            }

            return true;
        }

        /// <summary>
        /// True only when the Synchronized drive state exists as an enum attribute and its text
        /// equals "YES". This decides whether writes target the active configuration and whether
        /// forced-local disables controls.
        /// </summary>
        protected bool Online
        {
            get
            {
                return synchronizedAttribute != null &&
                       String.Equals(synchronizedAttribute.AsString(), SynchronizedYes);
            }
        }

        /// <summary>
        /// Tells the HMI to start or stop tracing according to the motor running state.
        /// </summary>
        private void OnMotorRunningAttributeValueChanged(object sender, IAttribute attribute)
        {
            SendInfoToHMI("StartTrace", motorRunningAttribute.AsBoolean());
        }

        /// <summary>
        /// Maps a displayed text back to its enumeration code through the parameter's RAM Value
        /// attribute. It returns an empty string when the parameter is missing or is not an
        /// enumeration.
        /// </summary>
        public string GetCodeOfEnumeration(string parameterId, string displayedValue)
        {
            string valueAsCode = string.Empty;
            var correspondingAttribute = GetAttributeOfParameterFromRAM(parameterId, AttributeNames.Value)
                                         as IEnumerableAttribute;            
            if (correspondingAttribute != null)
            {
                valueAsCode = correspondingAttribute.GetCodeValueFromDisplayedValue(displayedValue);
            }

            return valueAsCode;
        }        

        /// <summary>
        /// Reverse of GetCodeOfEnumeration. It returns an empty string when the parameter is
        /// missing or its Value is not an enumeration.
        /// </summary>
        public string GetDisplayedValueOfCode(string parameterId, string code)
        {
            string value = string.Empty;
            var correspondingAttribute = GetAttributeOfParameterFromRAM(parameterId, AttributeNames.Value) as IEnumerableAttribute;
            if (correspondingAttribute != null)
            {
                value = correspondingAttribute.GetDisplayedValueFromCode(code);
            }

            return value;
        }

        /// <summary>
        /// Reads the edit-mode form of the RAM value through the ParametersManager service. It
        /// returns null when the control, parameter or service result is missing.
        /// </summary>
        public object GetEditModeValue(SketchviewControlInfo controlInfo)
        {
            if (controlInfo == null)
            {
                return null;
            }

            var parameterValueAttribute = GetAttributeOfParameterFromRAM(controlInfo.ParameterCode, AttributeNames.Value);
            if (parameterValueAttribute != null)
            {
                object[] serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                    ServiceIds.ParametersManager,
                    PMServicesType.GetEditModeValue,
                    parameterValueAttribute);
                if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
                {
                    return serviceResult[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Writes the control's value to the parameter, using the active configuration when online
        /// and RAM otherwise, while the parameter's editing flag is raised. It returns the
        /// displayed value read back afterwards, or null when the control or Value attribute is
        /// missing or no displayed value comes back.
        /// </summary>
        public object WriteEditModeValue(SketchviewControlInfo controlInfo, bool forceWrite)
        {
            if (controlInfo == null)
            {
                return null;
            }

            var valueAttribute = GetAttributeOfParameterFromActiveConf(controlInfo.ParameterCode, AttributeNames.Value);
            if (valueAttribute != null)
            {
                // The control value is turned into text with the invariant culture so that decimal
                // separators do not depend on the user's locale.
                string valueToWrite = Convert.ToString(controlInfo.Value, System.Globalization.CultureInfo.InvariantCulture);
                if (controlInfo.ValueControlType == ValueControlType.NumericBox)
                {
                    // Numeric boxes show a value with a unit, so the text is passed through
                    // Utilities.GetValueWithoutUnit before the write.
                    valueToWrite = Utilities.GetValueWithoutUnit(valueToWrite);
                }

                var editingAttribute = GetAttributeOfParameterFromActiveConf(controlInfo.ParameterCode, AttributeNames.Editing);
                // When online and the flag is already set, the flag is cleared and set again so
                // that a fresh change to true is raised for this write.
                if (Online && editingAttribute != null && editingAttribute.AsBoolean())
                {
                    editingAttribute.ChangeFrom(this, false);
                    editingAttribute.ChangeFrom(this, true);
                }

                // The flag must be true during the write. It is set here when it was false,
                // whether online or not, and cleared again after the write.
                if (editingAttribute != null && !editingAttribute.AsBoolean())
                {
                    editingAttribute.ChangeFrom(this, true);
                }

                // Check whether the value to move to deivce is different from its current deivce value
                string deviceValue = string.Empty;
                object[] serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                   ServiceIds.ParametersManager,
                   PMServicesType.GetEditModeValue,
                   valueAttribute);
                if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
                {
                    deviceValue = serviceResult[0].ToString();
                }

                // If values are equal and the write is forced, write the parameter synchronously, else write the edit mode value
                if (!String.IsNullOrEmpty(deviceValue) && forceWrite && string.Equals(deviceValue, valueToWrite)
                    && deviceBrick.SynchronousServiceExists(ServiceIds.WriteSyncParameter))
                {
                    serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                        ServiceIds.WriteSyncParameter, deviceBrick, 
                        valueAttribute.Parent as IParameter);
                }
                else
                {
                    serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                        ServiceIds.ParametersManager,
                        PMServicesType.WriteEditModeValue,
                        valueAttribute, valueToWrite);
                }

                // For numeric boxes, a service result that parses as the boolean false triggers a
                // range check. That check resets the value to its factory value when it is out of
                // range. A result that is not a boolean text skips the check.
                if (controlInfo.ValueControlType == ValueControlType.NumericBox &&
                    serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null &&
                    bool.TryParse(Convert.ToString(serviceResult[0],System.Globalization.CultureInfo.CurrentCulture), out var serviceCallResult) &&
                    !serviceCallResult)
                {
                    CheckIfNumericValueWithinRange(controlInfo, valueToWrite, valueAttribute);
                }

                if (editingAttribute != null)
                {
                    editingAttribute.ChangeFrom(this, false);
                }

                // The displayed value is read after the editing flag has been cleared, so the
                // caller gets the value as it now stands in the parameter.
                serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                    ServiceIds.ParametersManager,
                    PMServicesType.GetDisplayedValue,
                    valueAttribute);

                if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
                {
                    return serviceResult[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the editing flag of the parameter, in the active configuration when online, to
        /// controlNotValidated. The flag is therefore true while the control holds input that has
        /// not been validated.
        /// </summary>
        public void MarkParameterValidatedStatusChanged(SketchviewControlInfo controlInfo, bool controlNotValidated)
        {
            string parameterCode = controlInfo.ParameterCode;
            var editingAttribute = GetAttributeOfParameterFromActiveConf(parameterCode, AttributeNames.Editing);
            if (editingAttribute != null)
            {
                editingAttribute.ChangeFrom(this, controlNotValidated);
            }
            
        }
        /// <summary>
        /// Only clears the editing flag in the active configuration when online, or in RAM
        /// otherwise. Nothing is written to the Value attribute here.
        /// </summary>
        public void RestorePreviouslyValidatedNumericValue(SketchviewControlInfo controlInfo)
        {
            string parameterCode = controlInfo.ParameterCode;
            var editingAttribute = GetAttributeOfParameterFromActiveConf(parameterCode, AttributeNames.Editing);
            if (editingAttribute != null)
            {
                editingAttribute.ChangeFrom(this, false);
            }
        }

        /// <summary>
        /// Displayed text of the parameter's FactoryValue attribute in RAM, or an empty string when
        /// it is missing. CheckIfNumericValueWithinRange writes this back when a value is out of
        /// range.
        /// </summary>
        public string GetDefaultValue(string parameterId)
        {
            return GetDisplayModeValue(parameterId, AttributeNames.FactoryValue);
        }

        public string GetCurrentValue(string parameterId)
        {
            return GetDisplayModeValue(parameterId, AttributeNames.Value);
        }

        /// <summary>
        /// Returns an empty string when the parameter has no ShortLabel attribute. It falls back to
        /// the parameter id when the attribute exists but is empty.
        /// </summary>
        public string GetShortLabel(string parameterId)
        {
            string shortLabel = string.Empty;
            var shortLabelAttribute = GetAttributeOfParameterFromRAM(parameterId, AttributeNames.ShortLabel);
            if (shortLabelAttribute != null)
            {
                shortLabel = shortLabelAttribute.AsString();
                if (string.IsNullOrEmpty(shortLabel))
                {
                    shortLabel = parameterId;
                }
            }

            return shortLabel;
        }

        /// <summary>
        /// Goes through three service steps: the MinValue displayed text, then its edit-mode value,
        /// then the context-dependent value without unit from GetEditModeValueFromRawValue. A
        /// failure at any step yields an empty string.
        /// </summary>
        public string GetMinimumEditModeValue(string parameterId)
        {
            var minimumAttribute = GetAttributeOfParameterFromRAM(parameterId, AttributeNames.MinValue);
            string minimumValueToBeReturned = string.Empty;

            object[] serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManager, PMServicesType.GetDisplayedValue, minimumAttribute);
            if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
            {
                serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManager, PMServicesType.GetEditModeValueFromDisplayedValue, minimumAttribute, Convert.ToString(serviceResult[0], System.Globalization.CultureInfo.InvariantCulture));
                if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
                {
                    minimumValueToBeReturned = Convert.ToString(serviceResult[0], System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            return GetEditModeValueFromRawValue(minimumValueToBeReturned, parameterId);
        }

        /// <summary>
        /// Same three steps as GetMaximumEditModeValue's counterpart for the minimum, applied to
        /// MaxValue. It yields an empty string when any step fails.
        /// </summary>
        public string GetMaximumEditModeValue(string parameterId)
        {
            var maximumAttribute = GetAttributeOfParameterFromRAM(parameterId, AttributeNames.MaxValue);
            string maximumValueToBeReturned = string.Empty;

            object[] serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManager, PMServicesType.GetDisplayedValue, maximumAttribute);
            if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
            {
                serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManager, PMServicesType.GetEditModeValueFromDisplayedValue, maximumAttribute, Convert.ToString(serviceResult[0], System.Globalization.CultureInfo.InvariantCulture));
                if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
                {
                    maximumValueToBeReturned = Convert.ToString(serviceResult[0], System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            return GetEditModeValueFromRawValue(maximumValueToBeReturned, parameterId);
        }

        /// <summary>
        /// Returns a nested array: mnemonic, statement of avoidance, statement of hazard, then an
        /// inner array of the category's consequence, title and the type name as text. It returns
        /// null when the parameter has no entry.
        /// </summary>
        public object GetSafetyMessage(string parameterId)
        {
            SafetyMessages.SafetyParameter safetyParameter;
            if (safetyMessages.SafetyParameters.TryGetValue(parameterId, out safetyParameter))
            {
                return new object[]{safetyParameter.Mnemo,
                  safetyParameter.StatementOfAvoidance,
                  safetyParameter.StatementOfHazard,
                    new object[]
                    {
                        safetyParameter.Category.StatementOfConsequence,
                        safetyParameter.Category.Title,
                        safetyParameter.Category.Type.ToString()
                    }
                };
            }

            return null;
        }

        /// <summary>
        /// Asks the service for the next edit-mode value above currentValue, after the unit has
        /// been stripped. It returns a string, or null on empty input, a missing parameter or no
        /// result.
        /// </summary>
        public object GetIncrementedEditModeValue(string parameterId, string currentValue)
        {
            if (!string.IsNullOrEmpty(currentValue))
            {
                var valueAttribute = GetAttributeOfParameterFromRAM(parameterId, AttributeNames.Value);
                if (valueAttribute != null)
                {
                    string editModeValue = Utilities.GetValueWithoutUnit(currentValue);
                    object[] serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                        ServiceIds.ParametersManager,
                        PMServicesType.GetIncrementedEditModeValue,
                        valueAttribute, editModeValue);
                    if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
                    {
                        return serviceResult[0].ToString();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Mirror of GetIncrementedEditModeValue: the service steps the value down instead of up,
        /// and the same null cases apply.
        /// </summary>
        public object GetDecrementedEditModeValue(string parameterId, string currentValue)
        {
            if (!string.IsNullOrEmpty(currentValue))
            {
                var valueAttribute = GetAttributeOfParameterFromRAM(parameterId, AttributeNames.Value);
                if (valueAttribute != null)
                {
                    string editModeValue = Utilities.GetValueWithoutUnit(currentValue);
                    object[] serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(
                        ServiceIds.ParametersManager,
                        PMServicesType.GetDecrementedEditModeValue,
                        valueAttribute, editModeValue);
                    if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
                    {
                        return serviceResult[0].ToString();
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Removes the handlers added in Initialize, using the same null checks so that each
        /// removal matches an earlier registration.
        /// </summary>
        public void UnregisterValueChangedHandlers()
        {
            if (activeConfigAttribute != null)
            {
                activeConfigAttribute.ValueChanged -= OnActiveConfigurationValueChanged;
            }

            if (autotuneEnabledAttribute != null)
            {
                autotuneEnabledAttribute.ValueChanged -= OnAutotuneEnabledAttributeValueChanged;
            }

            if (forcedLocalAttribute != null)
            {
                forcedLocalAttribute.ValueChanged -= OnForcedLocalAttributeValueChanged;
            }

            if (pr2ActivationAttribute != null && pr4ActivationAttribute != null)
            {
                pr2ActivationAttribute.ValueChanged -= OnPR2ActivationAttributeValueChanged;
                pr4ActivationAttribute.ValueChanged -= OnPR4ActivationAttributeValueChanged;
            }
        }

        /// <summary>
        /// Returns true only when the device brick exists, the AutotuneLauncher service is
        /// registered, and the launch itself reports success. Otherwise it returns false without
        /// calling anything.
        /// </summary>
        public bool ExecuteAutotune()
        {
            bool processLaunched = false;
            if (deviceBrick != null && deviceBrick.Kernel.ServicesManager.AsynchronousServiceRegistered(ServiceIds.AutotuneLauncher))
            {
                processLaunched = deviceBrick.ExecuteAsynchronousDeviceService(ServiceIds.AutotuneLauncher, this, null);
            }

            return processLaunched;
        }
       
        /// <summary>
        /// For each control with a parameter code, registers the presenter links that drive later
        /// notifications. Numeric boxes get a decimal-count link, combo boxes get their item list
        /// and a range link, and every such control gets value and read-only links. A link is
        /// skipped when its attribute is missing.
        /// </summary>
        public void LinkDeviceParameters()
        {
            foreach (KeyValuePair<string, SketchviewControlInfo> pair in sketchviewControlsInfo)
            {
                if (!string.IsNullOrEmpty(pair.Value.ParameterCode))
                {                    
                    IAttribute valueAttribute = GetAttributeOfParameterFromRAM(pair.Value.ParameterCode, AttributeNames.Value);
                    if (pair.Value.ValueControlType == ValueControlType.NumericBox)
                    {
                       var decimalNumberAttribute = GetAttributeOfParameterFromRAM(pair.Value.ParameterCode, AttributeNames.DecimalNumber);
                        if (decimalNumberAttribute != null)
                        {
                            businessPresenter.RegisterLink(pair.Value.Id + AttributeSuffix.DecimalNumber, decimalNumberAttribute.PMId + "|" + decimalNumberAttribute.Path);
                        }
                    }
                    else if (pair.Value.ValueControlType == ValueControlType.ComboBox || pair.Value.ValueControlType == ValueControlType.AutoTuneComboBox)
                    {
                        // Combo box items are filled here from the allowed values, before the
                        // value link is registered, so the first value shown can match an item.
                        pair.Value.EnumItems = GetPossibleValuesOfEditionAttribute(valueAttribute);
                        var rangeChangedAttribute = GetAttributeOfParameterFromRAM(pair.Value.ParameterCode, AttributeNames.RangeChanged);
                        if (rangeChangedAttribute != null)
                        {
                            businessPresenter.RegisterLink(pair.Value.Id + AttributeSuffix.RangeChanged, rangeChangedAttribute.PMId + "|" + rangeChangedAttribute.Path);
                        }
                    }

                    if (valueAttribute != null)
                    {
                        // The link id is the bare control id. That is why
                        // OnNotificationLinkedDataHasChanged can find the control with a direct
                        // dictionary lookup.
                        businessPresenter.RegisterLink(pair.Value.Id, valueAttribute.PMId + "|" + valueAttribute.Path);
                    }

                    var readOnlyAttribute = GetAttributeOfParameterFromRAM(pair.Value.ParameterCode, AttributeNames.ReadOnly);
                    if (readOnlyAttribute != null)
                    {
                        businessPresenter.RegisterLink(pair.Value.Id + AttributeSuffix.ReadOnly, readOnlyAttribute.PMId + "|" + readOnlyAttribute.Path);
                    }
                }
            }
        }
        /// <summary>
        /// Unregisters the same link ids that LinkDeviceParameters may have built, including those
        /// for controls without a parameter code.
        /// </summary>
        public void UnlinkDeviceParameters()
        {
            if (sketchviewControlsInfo != null)
            {
                foreach (KeyValuePair<string, SketchviewControlInfo> pair in sketchviewControlsInfo)
                {
                    businessPresenter.UnRegisterLink(pair.Value.Id);
                    businessPresenter.UnRegisterLink(pair.Value.Id + AttributeSuffix.ReadOnly);
                    if (pair.Value.ValueControlType == ValueControlType.ComboBox || pair.Value.ValueControlType == ValueControlType.AutoTuneComboBox)
                    {
                        businessPresenter.UnRegisterLink(pair.Value.Id + AttributeSuffix.RangeChanged);
                    }
                    if (pair.Value.ValueControlType == ValueControlType.NumericBox)
                    {
                        businessPresenter.UnRegisterLink(pair.Value.Id + AttributeSuffix.DecimalNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Example: for parameter id "ABC" the link id is "ParametersAssignableToLI_ABC", and the
        /// path is the model id followed by "|MDL#Device|CFG#RAM|PRM#ABC|ATB#Value".
        /// </summary>
        public void LinkLIAssignableParameters()
        {
            foreach (string id in parameterIdsAssignableToLIs)
            {
                string pathToValueAttribute = string.Format(System.Globalization.CultureInfo.InvariantCulture, valueAttributePathFormat, id);
                businessPresenter.RegisterLink(ParametersAssignableToLIPrefix + id, pathToValueAttribute);
            }
        }

        public void UnlinkLIAssignableParameters()
        {
            if (sketchviewControlsInfo != null)
            {
                foreach (string id in parameterIdsAssignableToLIs)
                {
                    businessPresenter.UnRegisterLink(ParametersAssignableToLIPrefix + id);
                }
            }
        }

        /// <summary>
        /// Dispatch order matters. A control id found in the dictionary wins first, then the LI
        /// prefix, then the suffixes. For example, "Speed_Range" is not a control id, so it ends in
        /// UpdateOnRangeChanged with control "Speed". Null ids or values are ignored.
        /// </summary>
        public void OnNotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            if (newValue == null || objectId == null)
            {
                return;
            }

            var id = objectId.ToString();
            SketchviewControlInfo controlInfo;
            if (sketchviewControlsInfo.TryGetValue(id, out controlInfo))
            {
                UpdateOnValueChange(controlInfo);
            }
            else if (id.StartsWith(ParametersAssignableToLIPrefix))
            {
                UpdateParametersAssignableToLI(id);
            }
            else if (id.EndsWith(AttributeSuffix.RangeChanged))
            {
                UpdateOnRangeChanged(id);
            }
            else if (id.EndsWith(AttributeSuffix.ReadOnly))
            {
                UpdateOnReadOnlyChanged(newValue, id);
            }
            else if (id.EndsWith(AttributeSuffix.DecimalNumber))
            {
                UpdateOnDecimalNumberChange(id);
            }
        }

        /// <summary>
        /// Keeps activeConfigurationName current so that later online writes target the
        /// configuration the drive now uses.
        /// </summary>
        private void OnActiveConfigurationValueChanged(object sender, IAttribute attribute)
        {
            UpdateActiveConfigurationName();
        }

        private void OnAutotuneEnabledAttributeValueChanged(object sender, IAttribute attribute)
        {
            SendInfoToHMI("SetAutotuneEnabled", autotuneEnabledAttribute.AsBoolean());
        }

        /// <summary>
        /// Every control is set enabled only when online and not forced local, and one
        /// SetControlValue is sent per control. This replaces any read-only based state until the
        /// next per-control update.
        /// </summary>
        private void OnForcedLocalAttributeValueChanged(object sender, IAttribute attribute)
        {
            bool isEnabled = attribute.AsBoolean();
            foreach (KeyValuePair<string, SketchviewControlInfo> pair in sketchviewControlsInfo)
            {
                pair.Value.ValueControlEnabled = Online && !isEnabled;
                SendInfoToHMI("SetControlValue", pair.Value);
            }
        }

        /// <summary>
        /// Both states are sent because a PR2 change is reported together with the current PR4
        /// state.
        /// </summary>
        private void OnPR2ActivationAttributeValueChanged(object sender, IAttribute attribute)
        {
            SendInfoToHMI("PR2Activated", pr2ActivationAttribute.AsBoolean());
            SendInfoToHMI("PR4Activated", pr4ActivationAttribute.AsBoolean());
        }

        private void OnPR4ActivationAttributeValueChanged(object sender, IAttribute attribute)
        {
            SendInfoToHMI("PR4Activated", pr4ActivationAttribute.AsBoolean());
        }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
        }

        /// <summary>
        /// Builds the items a combo box offers. Values from every allowed set range are added,
        /// values from every forbidden set range are removed, and for enumerations the codes are
        /// replaced by their displayed texts with duplicates dropped. Example: allowed {0,1,2} and
        /// forbidden {1} give "0","2", which then become their two displayed texts. Ranges that are
        /// not set ranges add nothing. A null attribute or range gives an empty list.
        /// </summary>
        protected static Collection<string> GetPossibleValuesOfEditionAttribute(IAttribute editAttribute)
        {
            Collection<string> possibleValues = new Collection<string>();
            if (editAttribute != null && editAttribute.Range != null)
            {
                // Get allowedvalues.
                foreach (var allowedValueRange in editAttribute.Range.AllowedValues)
                {
                    var allowedSetRange = allowedValueRange as ISetRange;
                    if (allowedSetRange != null)
                    {
                        foreach (object allowedValue in allowedSetRange.Values)
                        {
                            // Values are compared as invariant-culture strings, so a forbidden
                            // value removes an allowed one only when both have the same text.
                            possibleValues.Add(Convert.ToString(allowedValue, System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                }

                // Remove forbidden.
                foreach (var allowedValueRange in editAttribute.Range.ForbiddenValues)
                {
                    var forbiddenSetRange = allowedValueRange as ISetRange;
                    if (forbiddenSetRange != null)
                    {
                        foreach (object forbiddenValue in forbiddenSetRange.Values)
                        {
                            possibleValues.Remove(Convert.ToString(forbiddenValue, System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                }

                // For an Enumeration, return displayed values.
                var enumerationAttribute = editAttribute as IEnumerableAttribute;
                if (enumerationAttribute != null)
                {
                    Collection<string> codes = possibleValues;
                    possibleValues = new Collection<string>();
                    foreach (string code in codes)
                    {
                        string displayed = enumerationAttribute.GetDisplayedValueFromCode(code);
                        if (!possibleValues.Contains(displayed))
                        {
                            possibleValues.Add(displayed);
                        }
                    }
                }
            }

            return possibleValues;
        }

        /// <summary>
        /// Online, the attribute comes from the configuration named by activeConfigurationName, and
        /// null is returned when that configuration, parameter or attribute is missing. Offline, it
        /// falls back to the RAM lookup.
        /// </summary>
        protected IAttribute GetAttributeOfParameterFromActiveConf(string parameterId, string attributeId)
        {
            IAttribute attribute = null;
            if (Online)
            {
                if (deviceModel != null)
                {
                    IConfiguration conf = deviceModel.GetConfiguration(activeConfigurationName);
                    if ((conf != null) && !string.IsNullOrEmpty(parameterId) && !string.IsNullOrEmpty(attributeId))
                    {
                        IParameter parameter = conf.GetParameter(parameterId);
                        if (parameter != null)
                        {
                            attribute = parameter.GetAttribute(attributeId);
                        }
                    }
                }
            }
            else
            {
                attribute = GetAttributeOfParameterFromRAM(parameterId, attributeId);
            }
            return attribute;
        }

        /// <summary>
        /// Returns null for a null or empty id, a missing RAM configuration, or an unknown
        /// parameter. Otherwise it returns whatever the parameter gives back for the attribute id.
        /// </summary>
        protected IAttribute GetAttributeOfParameterFromRAM(string parameterId, string attributeId)
        {
            if (!string.IsNullOrEmpty(parameterId) && !string.IsNullOrEmpty(attributeId) && ramConfiguration != null)
            {
                IParameter parameter = ramConfiguration.GetParameter(parameterId);
                if (parameter != null)
                {
                    return parameter.GetAttribute(attributeId);
                }
            }

            return null;
        }

        /// <summary>
        /// Wraps an info id and a value in an event for the presenter's panel. This is the only way
        /// the model talks to the HMI.
        /// </summary>
        protected void SendInfoToHMI(string infoId, object newValue)
        {
            EventInfo eventInfo = new EventInfo(businessPresenter.PanelId);
            eventInfo.InfoId = infoId;
            eventInfo.Value = newValue;
            businessPresenter.NotifyHMIEventOccured(eventInfo);
        }

        /// <summary>
        /// Refreshes one control from RAM: combo box items when they differ, the displayed value,
        /// and the enabled state, which is not read-only and, when online, not forced local. It
        /// then sends the control to the HMI. Nothing is sent when the Value attribute is missing.
        /// </summary>
        protected void UpdateOnValueChange(SketchviewControlInfo controlInfo)
        {
            var valueAttribute = GetAttributeOfParameterFromRAM(controlInfo.ParameterCode, AttributeNames.Value);
            if (valueAttribute != null)
            {
                // Update enum items to avoid setting invalid values while generating changes.
                if (controlInfo.ValueControlType == ValueControlType.ComboBox ||
                    controlInfo.ValueControlType == ValueControlType.AutoTuneComboBox)
                {
                    Collection<string> enumItems = GetPossibleValuesOfEditionAttribute(valueAttribute);
                    if (!Utilities.AreEnumItemsEqual(enumItems, controlInfo.EnumItems))
                    {
                        controlInfo.EnumItems = enumItems;
                    }
                }

                object[] serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManager, PMServicesType.GetDisplayedValue, valueAttribute);
                if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
                {
                    // When no displayed value comes back, the control keeps its previous value and
                    // is still sent.
                    controlInfo.Value = serviceResult[0];
                }
                var readOnlyAttribute = GetAttributeOfParameterFromRAM(controlInfo.ParameterCode, AttributeNames.ReadOnly);
                if (readOnlyAttribute != null)
                {
                    controlInfo.ValueControlEnabled = !readOnlyAttribute.AsBoolean();                    
                    if (Online)
                    {
                        controlInfo.ValueControlEnabled &= !forcedLocalAttribute.AsBoolean();
                    }
                }

                SendInfoToHMI("SetControlValue", controlInfo);
            }
        }

        /// <summary>
        /// The control id is the text before the suffix. The match ignores case here, and the
        /// suffix is always present because the dispatcher only calls this after an EndsWith check.
        /// The new value must be a boolean, and the control must have a parameter code.
        /// </summary>
        protected void UpdateOnReadOnlyChanged(object newValue, string id)
        {
            SketchviewControlInfo parameterInfo;
            string controlSuffixLessId = id.Substring(0, id.IndexOf(AttributeSuffix.ReadOnly, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(controlSuffixLessId) && sketchviewControlsInfo.TryGetValue(controlSuffixLessId, out parameterInfo))
            {
                if (!string.IsNullOrEmpty(parameterInfo.ParameterCode) && (newValue is bool))
                {
                    parameterInfo.ValueControlEnabled = !((bool)newValue);
                    if (Online)
                    {
                        parameterInfo.ValueControlEnabled &= !(forcedLocalAttribute.AsBoolean());
                    }
                    
                    SendInfoToHMI("SetControlValue", parameterInfo);
                }
            }
        }

        /// <summary>
        /// Does nothing unless the control is a combo box whose recomputed items differ from the
        /// current ones. The value and enabled state are refreshed only when a read-only attribute
        /// exists, but the control is sent whenever its items changed.
        /// </summary>
        protected void UpdateOnRangeChanged(string id)
        {
            SketchviewControlInfo parameterInfo;
            string controlSuffixLessId = id.Substring(0, id.IndexOf(AttributeSuffix.RangeChanged, StringComparison.InvariantCulture));
            if (sketchviewControlsInfo.TryGetValue(controlSuffixLessId, out parameterInfo))
            {
                if (parameterInfo.ValueControlType == ValueControlType.AutoTuneComboBox || parameterInfo.ValueControlType == ValueControlType.ComboBox)
                {
                    var valueAttribute = GetAttributeOfParameterFromRAM(parameterInfo.ParameterCode, AttributeNames.Value);                    
                    if (valueAttribute != null)
                    {
                        Collection<string> enumItems = GetPossibleValuesOfEditionAttribute(valueAttribute);
                        if (!Utilities.AreEnumItemsEqual(enumItems, parameterInfo.EnumItems))
                        {
                            parameterInfo.EnumItems = enumItems;

                            var readOnlyAttribute = GetAttributeOfParameterFromRAM(parameterInfo.ParameterCode, AttributeNames.ReadOnly);
                            if (readOnlyAttribute != null)
                            {
                                parameterInfo.ValueControlEnabled = !readOnlyAttribute.AsBoolean();

                                object[] serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManager, PMServicesType.GetDisplayedValue, valueAttribute);
                                if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
                                {
                                    parameterInfo.Value = serviceResult[0];
                                }

                                if (Online)
                                {
                                    parameterInfo.ValueControlEnabled &= !forcedLocalAttribute.AsBoolean();
                                }
                            }

                            SendInfoToHMI("SetControlValue", parameterInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads the displayed value, whose decimals may now differ, and the enabled state. It
        /// sends the control only when a displayed value came back.
        /// </summary>
        protected void UpdateOnDecimalNumberChange(string id)
        {
            SketchviewControlInfo parameterInfo;
            string controlSuffixLessId = id.Substring(0, id.IndexOf(AttributeSuffix.DecimalNumber, StringComparison.InvariantCulture));
            if (sketchviewControlsInfo.TryGetValue(controlSuffixLessId, out parameterInfo))
            {
                var valueAttribute = GetAttributeOfParameterFromRAM(parameterInfo.ParameterCode, AttributeNames.Value);
                if (valueAttribute != null)
                {
                    object[] serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManager, PMServicesType.GetDisplayedValue, valueAttribute);
                    var readOnlyAttribute = GetAttributeOfParameterFromRAM(parameterInfo.ParameterCode, AttributeNames.ReadOnly);
                    if (readOnlyAttribute != null)
                    {
                        parameterInfo.ValueControlEnabled = !readOnlyAttribute.AsBoolean();
                        if (Online)
                        {
                            parameterInfo.ValueControlEnabled &= !forcedLocalAttribute.AsBoolean();
                        }
                    }
                    if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
                    {
                        parameterInfo.Value = serviceResult[0];
                        SendInfoToHMI("SetControlValue", parameterInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Sends a new control info whose id is the full prefixed link id, whose ParameterCode
        /// field carries the parameter's displayed value, and whose long label is the parameter's
        /// short label.
        /// </summary>
        private void UpdateParametersAssignableToLI(string id)
        {
            string parameterCodeId = id.Substring(ParametersAssignableToLIPrefix.Length);
            var valueAttribute = GetAttributeOfParameterFromRAM(parameterCodeId, AttributeNames.Value);
            if (valueAttribute != null)
            {
                object[] serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManager, PMServicesType.GetDisplayedValue, valueAttribute);

                if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
                {
                    SketchviewControlInfo controlInfo = new SketchviewControlInfo() { Id = id, ParameterCode = serviceResult[0].ToString(), LongLabel = GetShortLabel(parameterCodeId) };
                    SendInfoToHMI("SetControlValue", controlInfo);
                }
            }
        }

        /// <summary>
        /// Scans every RAM parameter and keeps those whose edit list, as built by
        /// GetPossibleValuesOfEditionAttribute, contains the exact text "LI1". Parameters without a
        /// Value attribute give an empty list and are left out.
        /// </summary>
        private void RetreiveParametersAssignableToLIs()
        {
            parameterIdsAssignableToLIs = new List<string>();
            foreach (IParameter parameter in ramConfiguration.GetParameters())
            {
                IExtendedAttribute valueAttribute = parameter.GetAttribute(AttributeNames.Value);
                Collection<string> enumItems = GetPossibleValuesOfEditionAttribute(valueAttribute);
                if (enumItems.Contains("LI1"))
                {
                    parameterIdsAssignableToLIs.Add(parameter.Id);
                }
            }
        }

        /// <summary>
        /// Builds a path such as
        /// "MDL#Environment|CFG#SketchviewStates|PRM#DriveState|ATB#Synchronized" and asks the
        /// parameter manager port for that attribute.
        /// </summary>
        private static IAttribute GetDriveStateAttribute(ParametersManagerBrick pmBrick, string stateId)
        {
            return pmBrick.parameterManagerPort.GetAttribute(
                string.Format(System.Globalization.CultureInfo.InvariantCulture, DriveStatePathFormat, stateId));
        }

        /// <summary>
        /// Example: parameter code "P1" with long label "Label" gives the control label "P1 Label".
        /// Controls whose parameter has no LongLabel keep their current label.
        /// </summary>
        private void SetLongLabels()
        {
            foreach (KeyValuePair<string, SketchviewControlInfo> pair in sketchviewControlsInfo)
            {
                var longLabelAttribute = GetAttributeOfParameterFromRAM(pair.Value.ParameterCode, AttributeNames.LongLabel);
                if (longLabelAttribute != null)
                {
                    pair.Value.LongLabel = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", pair.Value.ParameterCode, longLabelAttribute.AsString());
                }
            }
        }

        /// <summary>
        /// Converts a raw value to its context-dependent form through the service, then strips the
        /// unit. It returns an empty string for empty input, a missing Value attribute or no
        /// service result.
        /// </summary>
        private string GetEditModeValueFromRawValue(string rawValue, string parameterId)
        {
            var valueAttribute = GetAttributeOfParameterFromRAM(parameterId, AttributeNames.Value);
            string valueToBeReturned = string.Empty;
            if (valueAttribute != null && !String.IsNullOrEmpty(rawValue))
            {
                object[] serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManager, PMServicesType.GetContextDependentValueFromValue, valueAttribute, rawValue);
                // Return the editmode value after trimming the units                
                if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
                {
                    valueToBeReturned = Utilities.GetValueWithoutUnit(serviceResult[0].ToString());
                }
            }

            return valueToBeReturned;
        }

        /// <summary>
        /// Maps the drive's "CNF0" to "CNF2" to the model's "Conf0" to "Conf2". Any other text is
        /// used unchanged as the configuration name. Without the attribute, the name stays as it
        /// was.
        /// </summary>
        private void UpdateActiveConfigurationName()
        {
            if (activeConfigAttribute != null)
            {
                activeConfigurationName = activeConfigAttribute.AsString();
                switch (activeConfigurationName)
                {
                    case "CNF0":
                        activeConfigurationName = "Conf0";
                        break;
                    case "CNF1":
                        activeConfigurationName = "Conf1";
                        break;
                    case "CNF2":
                        activeConfigurationName = "Conf2";
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Shared by GetDefaultValue and GetCurrentValue. It returns the service's displayed text
        /// of a RAM attribute, or an empty string when the attribute or result is missing.
        /// </summary>
        private string GetDisplayModeValue(string parameterId, string attributeId)
        {
            string value = string.Empty;
            var attribute = GetAttributeOfParameterFromRAM(parameterId, attributeId);
            if (attribute != null)
            {
                object[] serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManager, PMServicesType.GetDisplayedValue, attribute);
                if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null)
                {
                    value = serviceResult[0].ToString();
                }
            }
            return value;
        }

        /// <summary>
        /// The value counts as out of range unless the service returns the boolean true. In that
        /// case the factory value's displayed text is written back into the attribute.
        /// </summary>
        private void CheckIfNumericValueWithinRange(SketchviewControlInfo controlInfo, string valueToWrite, IAttribute valueAttribute)
        {
            bool controlValueIsWithinRange = false;
            object[] serviceResult = businessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManager, PMServicesType.GetIsValueOfAttributeValueWithinRange, valueAttribute, valueToWrite);
            if (serviceResult != null && serviceResult.Length > 0 && serviceResult[0] != null && serviceResult[0] is bool)
            {
                controlValueIsWithinRange = (bool)serviceResult[0];
            }

            if (!controlValueIsWithinRange)
            {
                string valueToBeSet = GetDefaultValue(controlInfo.ParameterCode);
                valueAttribute.ChangeFromDisplayedString(this, valueToBeSet);
            }
        }        

        /// <summary>
        /// Attribute ids passed unchanged to IParameter.GetAttribute, so the exact spelling of each
        /// entry matters.
        /// </summary>
        protected static class AttributeNames
        {
            public const string Value = "Value";
            public const string Editing = "editing";
            public const string LongLabel = "LongLabel";
            public const string MaxValue = "MaxValue";
            public const string MinValue = "MinValue";
            public const string ReadOnly = "readonly";
            public const string FactoryValue = "FactoryValue";
            public const string ShortLabel = "ShortLabel";
            public const string RangeChanged = "RangeChanged";
            public const string DecimalNumber = "DecimalNb";
            public const string ModbusAddress = "mbAddress";
        }

        /// <summary>
        /// Appended to a control id to form the link ids of its secondary attributes. The
        /// dispatcher recognises them with EndsWith, so control ids themselves should not end with
        /// these texts.
        /// </summary>
        protected static class AttributeSuffix
        {
            public const string RangeChanged = "_Range";
            public const string ReadOnly = "_ReadOnly";
            public const string DecimalNumber = "_DecimalNumber";
        }

        /// <summary>
        /// Ids of kernel services. ParametersManager takes a PMServicesType operation as its first
        /// argument, the others are called directly.
        /// </summary>
        protected static class ServiceIds
        {
            public const string WriteSyncParameter = "WriteSynchronizedParameter";
            public const string ParametersManager = "ParametersManagerServices";
            public const string AutotuneLauncher = "AutotuneLauncher";
        }
    }
}
