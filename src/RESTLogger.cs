using System;

/// <summary>
/// The log of the REST service and its senders.
/// </summary>
public static class RESTLogger
{
    /// <summary>
    /// Writes the messages at or above its level to the engine's log.
    /// </summary>
    public class Logger
    {
        private const string kPrefix = "REST > ";

        public Logger()
        {
            Level = LogLevel.Warn;
        }

        public LogLevel Level { get; set; }

        public void Error(string message)
        {
            if (Level <= LogLevel.Error)
            {
                UnityEngine.Debug.LogError(kPrefix + message);
            }
        }

        public void Exception(Exception exception)
        {
            if (Level <= LogLevel.Exception)
            {
                UnityEngine.Debug.LogError(kPrefix + exception);
            }
        }
    }

    private static readonly Logger _out = new Logger();

    public static Logger Out
    {
        get { return _out; }
    }
}
