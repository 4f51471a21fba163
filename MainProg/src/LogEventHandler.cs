/*
 * Abstract contract for a log sink that records errors, warnings and info text and reports error
 * and warning counts.
 */
namespace MainProg
{
    public abstract class LogEventHandler
    {
        public abstract void LogError(string logText);
        public abstract void LogWarning(string logText);
        public abstract void LogInfo(string logText);
        public abstract int GetNoOfErrors();
        public abstract int GetNoOfWarnings();
        public abstract string GetErrors();
    }
}
