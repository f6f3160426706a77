/// <summary>
/// log levels, and Write for the callers that use the shorter name
/// </summary>
sealed partial class Logger
{
    /// <summary>
    /// The first ten are the levels WriteLog shows on screen; the next six are written to file only.
    /// Error, Information and Trace are other spellings of ErorrCore, Infomartion and Tracker.
    /// </summary>
    public enum LogLevel
    {
        Normal,
        Infomartion,
        ErorrCore,
        Tracker,
        Scheduler,
        SchedulerForPostComment,
        SchedulerForDbBackUp,
        PostComment,
        Comment,
        HeaderSettings,
        Info,
        Success,
        Debug,
        Progress,
        Status,
        Warning,
        Error = ErorrCore,
        Information = Infomartion,
        Trace = Tracker,
    }

    /// <summary>
    /// write to log
    /// </summary>
    public static void Write(object content, Logger.LogLevel level)
    {
        WriteLog(content, level);
    }
}
