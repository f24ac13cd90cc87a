/*
 * Routes plugin log output through a single BepInEx source named CRS. Each method forwards its
 * message at one level, but only when the source exists and that level's switch is on.
 */
using BepInEx.Logging;

namespace CustomReactorSpawns;

public static class Logger
{
    public static ManualLogSource LogSource = BepInEx.Logging.Logger.CreateLogSource("CRS");
    /// <summary>
    /// Per-level switches, all on by default; setting one to false silences that level everywhere
    /// in the plugin.
    /// </summary>
    internal static bool EnableLogMessage = true;
    internal static bool EnableLogDebug = true;
    internal static bool EnableLogError = true;
    internal static bool EnableLogWarning = true;
    internal static bool EnableLogFatal = true;

    /// <summary>
    /// Every method below follows this pattern: a null source or a disabled level drops the message
    /// without raising an error.
    /// </summary>
    public static void LogMessage(object o)
    {
        if (LogSource != null)
        {
            if (EnableLogMessage)
            {
                LogSource.LogMessage(o);
            }
        }
    }

    public static void LogDebug(object o)
    {
        if (LogSource != null)
        {
            if (EnableLogDebug)
            {
                LogSource.LogDebug(o);
            }
        }
    }

    public static void LogWarning(object o)
    {
        if (LogSource != null)
        {
            if (EnableLogWarning)
            {
                LogSource.LogWarning(o);
            }
        }
    }

    public static void LogError(object o)
    {
        if (LogSource != null)
        {
            if (EnableLogError)
            {
                LogSource.LogError(o);
            }
        }
    }

    public static void LogFatal(object o)
    {
        if (LogSource != null)
        {
            if (EnableLogFatal)
            {
                LogSource.LogFatal(o);
            }
        }
    }
}
