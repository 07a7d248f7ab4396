// Stand-in for the frame's parameter manager: enumeration and mixed attributes, whose codes map to
// labels, and the set ranges of the codes an enumeration allows or forbids.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    public interface ISetRange
    {
        IList<long> Values { get; }
    }

    public class SetRange : ISetRange
    {
        public SetRange(IEnumerable<long> values)
        {
            Values = new List<long>(values);
        }

        public IList<long> Values { get; private set; }
    }

    /// <summary>
    /// The codes an attribute allows, less those it forbids.
    /// </summary>
    public class AttributeRange
    {
        public AttributeRange()
        {
            AllowedValues = new Collection<ISetRange>();
            ForbiddenValues = new Collection<ISetRange>();
        }

        public Collection<ISetRange> AllowedValues { get; private set; }

        public Collection<ISetRange> ForbiddenValues { get; private set; }
    }
}

namespace ParametersManager.Valorizations.Attributes.Enum
{
    public interface IEnumerableAttribute
    {
        string GetCodeValueFromDisplayedValue(string displayedValue);

        string GetDisplayedValueFromCode(string code);
    }

    /// <summary>
    /// A code shown as its label; its user and displayed texts are the label.
    /// </summary>
    public class UInt32EnumAttribute : ExtendedAttribute, IEnumerableAttribute
    {
        private readonly Dictionary<long, string> items;

        public UInt32EnumAttribute(string id, Parameter parameter, uint code, Dictionary<long, string> items)
            : this(id, parameter, (object)code, items)
        {
        }

        protected UInt32EnumAttribute(string id, Parameter parameter, object code, Dictionary<long, string> items)
            : base(id, parameter, code)
        {
            this.items = items;
        }

        public override string AsString()
        {
            return Format(AsObject());
        }

        /// <summary>
        /// The label of the code, or the code itself when it has none.
        /// </summary>
        public override string Format(object code)
        {
            string label;
            long key = System.Convert.ToInt64(code, CultureInfo.InvariantCulture);
            return items.TryGetValue(key, out label) ? label : key.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The code of a label, or of a code that is an item.
        /// </summary>
        public override object FromUserText(string text)
        {
            long code;
            text = text.Trim();
            KeyValuePair<long, string> item = items.FirstOrDefault(pair => pair.Value == text);
            if (item.Value != null)
            {
                return item.Key;
            }

            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out code) && items.ContainsKey(code)
                ? (object)code
                : null;
        }

        /// <summary>
        /// Allowed and not forbidden; without a range, any item.
        /// </summary>
        public override bool IsWithinRange(object code)
        {
            long key = System.Convert.ToInt64(code, CultureInfo.InvariantCulture);
            if (Range == null)
            {
                return items.ContainsKey(key);
            }

            return Range.AllowedValues.Any(range => range.Values.Contains(key)) &&
                   !Range.ForbiddenValues.Any(range => range.Values.Contains(key));
        }

        public string GetCodeValueFromDisplayedValue(string displayedValue)
        {
            KeyValuePair<long, string> item = items.FirstOrDefault(pair => pair.Value == displayedValue);
            return item.Value == null ? string.Empty : item.Key.ToString(CultureInfo.InvariantCulture);
        }

        public string GetDisplayedValueFromCode(string code)
        {
            long key;
            string label;
            return long.TryParse(code, NumberStyles.Integer, CultureInfo.InvariantCulture, out key) && items.TryGetValue(key, out label)
                ? label
                : string.Empty;
        }
    }
}

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    /// <summary>
    /// A number shown as its label where it has one. The device description holds none, so only
    /// the models' type tests meet these classes.
    /// </summary>
    public abstract class AbstractMixedAttribute : UInt32EnumAttribute
    {
        protected AbstractMixedAttribute(string id, Parameter parameter, object number, Dictionary<long, string> items)
            : base(id, parameter, number, items)
        {
        }
    }

    /// <summary>
    /// A mixed attribute holding a short.
    /// </summary>
    public class Int16MixedAttribute : AbstractMixedAttribute
    {
        public Int16MixedAttribute(string id, Parameter parameter, short number, Dictionary<long, string> items)
            : base(id, parameter, number, items)
        {
        }
    }
}
