/// <summary>
/// LogLevel, determines the verbosity of debug statements printed to the console.
/// Levels increase with each value.
/// </summary>
public enum LogLevel
{
    /// <summary>
    /// Debug is 3, not 2, so compare levels with greater-or-equal rather than exact steps.
    /// </summary>
    Off = 0,
    Info = 1,
    Debug = 3,
}
