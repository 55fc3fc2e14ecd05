/*
 * Logging verbosity choices; Disable is the zero and default value.
 */
namespace UMP.Loggers
{
    public enum LogDetail
    {
        Disable,
        Debug,
        Error,
        Warning
    }
}
