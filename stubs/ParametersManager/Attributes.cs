// Stand-in for the frame's parameter manager: the attributes of a parameter. A flag holds a bool,
// a label a text, a numeric attribute a raw integer shown with its parameter's decimals and unit.
using System;
using System.Globalization;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Attributes
{
    public delegate void ValueChangedEventHandler(object sender, IAttribute attribute);

    public interface IAttribute : IElement
    {
        /// <summary>
        /// Raised only when the value really changes.
        /// </summary>
        event ValueChangedEventHandler ValueChanged;

        AttributeRange Range { get; }

        string AsString();

        bool AsBoolean();

        object AsObject();

        void ChangeFrom(object sender, object value);

        void ChangeFromDisplayedString(object sender, string value);
    }

    public interface IExtendedAttribute : IAttribute
    {
        string AsDisplayedValue();
    }

    /// <summary>
    /// A flag or a label; the base of the numeric and enumeration attributes. A new value takes the
    /// type of the value the attribute was made with.
    /// </summary>
    public class ExtendedAttribute : Element, IExtendedAttribute
    {
        protected readonly Parameter parameter;
        private object value;

        public ExtendedAttribute(string id, Parameter parameter, object value)
            : base("ATB#", id, parameter.PMId, parameter)
        {
            this.parameter = parameter;
            this.value = value;
        }

        public event ValueChangedEventHandler ValueChanged;

        public AttributeRange Range { get; set; }

        public object AsObject()
        {
            return value;
        }

        public bool AsBoolean()
        {
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        public virtual string AsString()
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string AsDisplayedValue()
        {
            return Format(value);
        }

        /// <summary>
        /// The value as the user edits it.
        /// </summary>
        public virtual string AsEditModeValue()
        {
            return AsString();
        }

        public void ChangeFrom(object sender, object newValue)
        {
            newValue = Convert.ChangeType(newValue, value.GetType(), CultureInfo.InvariantCulture);
            if (!Equals(value, newValue))
            {
                value = newValue;
                if (ValueChanged != null)
                {
                    ValueChanged(sender, this);
                }
            }
        }

        /// <summary>
        /// Sets the value from a displayed or user text; a text that is not a value changes nothing.
        /// </summary>
        public void ChangeFromDisplayedString(object sender, string text)
        {
            object newValue = FromUserText(text);
            if (newValue != null)
            {
                ChangeFrom(sender, newValue);
            }
        }

        /// <summary>
        /// Displayed text of a raw value.
        /// </summary>
        public virtual string Format(object rawValue)
        {
            return Convert.ToString(rawValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Raw value of a displayed or user text, or null when the text is not a value.
        /// </summary>
        public virtual object FromUserText(string text)
        {
            bool flag;
            if (value is bool)
            {
                return bool.TryParse(text, out flag) ? (object)flag : null;
            }

            return text;
        }

        /// <summary>
        /// Raw value of a text that is either a user text or a raw value.
        /// </summary>
        public virtual object FromValueText(string text)
        {
            return FromUserText(text);
        }

        public virtual bool IsWithinRange(object rawValue)
        {
            return true;
        }

        public virtual string WithoutUnit(string text)
        {
            return text;
        }
    }

    /// <summary>
    /// A raw integer. Value, MinValue, MaxValue and FactoryValue are scaled: they show the raw value
    /// divided by ten to the parameter's "DecimalNb" (read at each call), followed by its unit, and
    /// a scaled Value keeps within the parameter's MinValue..MaxValue.
    /// </summary>
    public class NumericAttribute : ExtendedAttribute
    {
        private readonly bool scaled;

        public NumericAttribute(string id, Parameter parameter, long rawValue, bool scaled)
            : base(id, parameter, rawValue)
        {
            this.scaled = scaled;
        }

        private int Decimals
        {
            get
            {
                IExtendedAttribute decimalNumber = scaled ? parameter.GetAttribute("DecimalNb") : null;
                return decimalNumber == null ? 0 : Convert.ToInt32(decimalNumber.AsObject(), CultureInfo.InvariantCulture);
            }
        }

        private decimal Scale
        {
            get { return (decimal)Math.Pow(10, Decimals); }
        }

        private string Unit
        {
            get { return scaled ? parameter.Unit : string.Empty; }
        }

        public override string AsEditModeValue()
        {
            return ToUserText(AsObject());
        }

        public override string Format(object rawValue)
        {
            return Unit.Length == 0 ? ToUserText(rawValue) : ToUserText(rawValue) + " " + Unit;
        }

        /// <summary>
        /// A number with at most the parameter's decimals, its unit optional.
        /// </summary>
        public override object FromUserText(string text)
        {
            decimal number;
            if (!decimal.TryParse(WithoutUnit(text), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return null;
            }

            decimal rawValue = number * Scale;
            if (rawValue != decimal.Truncate(rawValue) || rawValue < long.MinValue || rawValue > long.MaxValue)
            {
                return null;
            }

            return (long)rawValue;
        }

        /// <summary>
        /// A text with the unit or a decimal separator is a user text, any other a raw value.
        /// </summary>
        public override object FromValueText(string text)
        {
            long rawValue;
            if (text.Contains(".") || (Unit.Length > 0 && text.Trim().EndsWith(Unit, StringComparison.Ordinal)))
            {
                return FromUserText(text);
            }

            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out rawValue) ? (object)rawValue : null;
        }

        public override bool IsWithinRange(object rawValue)
        {
            long value = Convert.ToInt64(rawValue, CultureInfo.InvariantCulture);
            return value == Clamp(value);
        }

        public override string WithoutUnit(string text)
        {
            text = text.Trim();
            return Unit.Length > 0 && text.EndsWith(" " + Unit, StringComparison.Ordinal)
                ? text.Substring(0, text.Length - Unit.Length - 1)
                : text;
        }

        /// <summary>
        /// The user text one unit of the last decimal up or down, kept within range; null when the
        /// text is not a value.
        /// </summary>
        public string Step(string text, int direction)
        {
            object rawValue = FromUserText(text);
            return rawValue == null ? null : ToUserText(Clamp((long)rawValue + direction));
        }

        private long Clamp(long rawValue)
        {
            IExtendedAttribute minimum = Id == "Value" ? parameter.GetAttribute("MinValue") : null;
            IExtendedAttribute maximum = Id == "Value" ? parameter.GetAttribute("MaxValue") : null;
            if (minimum != null)
            {
                rawValue = Math.Max(rawValue, Convert.ToInt64(minimum.AsObject(), CultureInfo.InvariantCulture));
            }

            if (maximum != null)
            {
                rawValue = Math.Min(rawValue, Convert.ToInt64(maximum.AsObject(), CultureInfo.InvariantCulture));
            }

            return rawValue;
        }

        private string ToUserText(object rawValue)
        {
            decimal value = Convert.ToInt64(rawValue, CultureInfo.InvariantCulture) / Scale;
            return value.ToString("F" + Decimals, CultureInfo.InvariantCulture);
        }
    }
}
