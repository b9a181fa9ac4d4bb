/*
 * Severity levels ordered by number, where a higher value is more severe.
 */
namespace JalteNo.Logging.LightWeight
{
    public enum LogLevel
    {
        Trace = 0,
        Debug = 1,
        Information = 2,
        Warning = 3,
        Error = 4,
        Critical = 5
    }
}
