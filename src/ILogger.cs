/// <summary>
/// Logging sink with three severity levels, each taking an optional call stack.
/// </summary>
public interface ILogger
{
    void Info(string msg, string callstack = null);
    void Warning(string msg, string callstack = null);
    void Error(string msg, string callstack = null);
}
