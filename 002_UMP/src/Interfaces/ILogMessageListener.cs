/*
 * Callback contract for receiving log messages as LogMessage objects.
 */
using UMP.Events;

namespace UMP.Interfaces
{
    public interface ILogMessageListener
    {
        void OnLogMassage(LogMessage message);
    }
}
