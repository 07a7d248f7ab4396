namespace ATV71SketchviewCommon
{
    /// <summary>
    /// Parameter set of the drive. Each value equals its set number.
    /// </summary>
    public enum ParameterSet
    {
        Set1 = 1,
        Set2 = 2,
        Set3 = 3
    }
}
