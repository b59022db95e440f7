namespace LorneMex
{
    /// <summary>
    /// Two levels of how intensively progress is reported.
    /// </summary>
    public enum ProgressReportIntensity
    {
        Optimized,
        Intensive
    }
}
