// Stand-in for the frame's parameter manager: its conversion services, run through the kernel's
// services manager as "ParametersManagerServices" with the service type, the attribute and, for
// most, a text. Each answers one element, null where it cannot.
using System;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Services
{
    public enum PMServicesType
    {
        GetDisplayedValue,
        GetEditModeValue,
        WriteEditModeValue,
        GetEditModeValueFromDisplayedValue,
        GetContextDependentValueFromValue,
        GetIncrementedEditModeValue,
        GetDecrementedEditModeValue,
        GetIsValueOfAttributeValueWithinRange,
        IsNumericValueWithinRange,
        RAMValueToUserValueWithFormatService,
        UserValueToRAMValueWithBoundsCheckService,
        UserValueToRAMValueWithFormatService,
        ConvertUserValueOfBoundCheckedValue
    }

    public static class ParametersManagerServices
    {
        public const string ServiceId = "ParametersManagerServices";

        /// <summary>
        /// Parameters: the service type, the attribute, then the text where the service takes one.
        /// </summary>
        public static object[] Execute(object[] parameters)
        {
            ExtendedAttribute attribute = parameters.Length > 1 ? parameters[1] as ExtendedAttribute : null;
            string text = parameters.Length > 2 ? Convert.ToString(parameters[2], CultureInfo.InvariantCulture) : null;
            return new object[] { attribute == null ? null : Execute((PMServicesType)parameters[0], attribute, text) };
        }

        private static object Execute(PMServicesType service, ExtendedAttribute attribute, string text)
        {
            switch (service)
            {
                case PMServicesType.GetDisplayedValue:
                case PMServicesType.RAMValueToUserValueWithFormatService:
                    return attribute.AsDisplayedValue();
                case PMServicesType.GetEditModeValue:
                    return attribute.AsEditModeValue();
                case PMServicesType.GetEditModeValueFromDisplayedValue:
                    return attribute.WithoutUnit(text);
                case PMServicesType.WriteEditModeValue:
                    object userValue = attribute.FromUserText(text);
                    if (userValue == null || !attribute.IsWithinRange(userValue))
                    {
                        return false;
                    }

                    attribute.ChangeFrom(null, userValue);
                    return true;
                case PMServicesType.GetIncrementedEditModeValue:
                case PMServicesType.GetDecrementedEditModeValue:
                    NumericAttribute numericAttribute = attribute as NumericAttribute;
                    return numericAttribute == null ? null
                        : numericAttribute.Step(text, service == PMServicesType.GetIncrementedEditModeValue ? 1 : -1);
            }

            object rawValue = attribute.FromValueText(text);
            bool withinRange = rawValue != null && attribute.IsWithinRange(rawValue);
            switch (service)
            {
                case PMServicesType.GetContextDependentValueFromValue:
                case PMServicesType.UserValueToRAMValueWithFormatService:
                    return rawValue == null ? null : attribute.Format(rawValue);
                case PMServicesType.ConvertUserValueOfBoundCheckedValue:
                    return withinRange ? attribute.Format(rawValue) : null;
                case PMServicesType.UserValueToRAMValueWithBoundsCheckService:
                    return withinRange ? rawValue : null;
                default:
                    return withinRange;
            }
        }
    }
}
