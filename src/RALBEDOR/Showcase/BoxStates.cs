namespace RALBEDOR.Showcase
{
    /// <summary>
    /// Expanding and Shrinking are the transitions between the resting states.
    /// </summary>
    public enum BoxStates
    {
        Shrinked,
        Expanding,
        Expanded,
        Shrinking,
    }
}
