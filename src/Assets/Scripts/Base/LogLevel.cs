//! 日志级别 (Utils.print)
public enum LogLevel
{
    DEBUG,
    INFO,
    WARNING,
    ERROR,
    EXCEPTION,
}
