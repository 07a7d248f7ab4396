using System.Collections.ObjectModel;

namespace ATV71SketchviewCommon
{
    /// <summary>
    /// What the HMI and the business side exchange about one sketchview control: its id, the drive
    /// parameter behind it and how it is shown.
    /// </summary>
    public class SketchviewControlInfo
    {
        /// <summary>
        /// Control id, such as "accSketchviewUserControl". It is also the link key of the control.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Code of the drive parameter shown by the control, or "" for a control without one.
        /// </summary>
        public string ParameterCode { get; set; }

        /// <summary>
        /// Value shown by the control.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Label shown beside the control.
        /// </summary>
        public string LongLabel { get; set; }

        /// <summary>
        /// Kind of control that shows the value.
        /// </summary>
        public ValueControlType ValueControlType { get; set; }

        /// <summary>
        /// Whether the user may edit the value.
        /// </summary>
        public bool ValueControlEnabled { get; set; }

        /// <summary>
        /// Items a combo box offers, as displayed values.
        /// </summary>
        public Collection<string> EnumItems { get; set; }
    }
}
