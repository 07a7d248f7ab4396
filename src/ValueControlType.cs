namespace ATV71SketchviewCommon
{
    /// <summary>
    /// Kind of control that shows a parameter value on the sketchview.
    /// </summary>
    public enum ValueControlType
    {
        NumericBox,
        TextBox,
        ComboBox,
        AutoTuneComboBox,
        Label
    }
}
