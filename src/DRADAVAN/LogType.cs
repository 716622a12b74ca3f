namespace DRADAVAN
{
    /// <summary>
    /// The logging program a log file belongs to, as LogManager.Get_LogType finds it.
    /// </summary>
    public enum LogType
    {
        ERROR,
        HRD5,
        N1MM,
        DXLAB,
        PRIRENIA
    }
}
