using System.IO;
using System.Text;

namespace AtemWidget;

/// <summary>
/// Simple diagnostic log to file (%AppData%\AtemWidget\breathflow.log).
/// Writes only while enabled; rolls over to a ".old" file past the size limit.
/// </summary>
internal static class Diag
{
    /// <summary>
    /// Checked before each append, so the log can exceed this by one entry before it rolls. Only
    /// one ".old" file is kept, so disk use stays near 2 MB.
    /// </summary>
    private const long MaxBytes = 1_000_000;
    /// <summary>
    /// Serialises writers, because entries arrive from the UI thread, from AppDomain crash handlers
    /// and from task finalisation.
    /// </summary>
    private static readonly object _lock = new();

    public static bool Enabled { get; set; }
    public static string LogDir { get; } = System.IO.Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AtemWidget");
    public static string LogPath { get; } = System.IO.Path.Combine(LogDir, "breathflow.log");

    /// <summary>Regular log entry (position saved, setting changed, ...).</summary>
    public static void Log(string message)
    {
        if (!Enabled) return;
        Write("   ", message);
    }

    /// <summary>Lifecycle/state event (start, exit, session end, ...).</summary>
    public static void Event(string message)
    {
        if (!Enabled) return;
        Write(">> ", message);
    }

    /// <summary>Exception with stack trace.</summary>
    public static void Error(string context, Exception ex, bool fatal)
    {
        if (!Enabled) return;
        var sb = new StringBuilder();
        sb.Append(fatal ? "!! FATAL  " : "!! ERROR  ").Append(context)
          .Append(" -> ").Append(ex.GetType().Name).Append(": ").Append(ex.Message);
        // StackTrace is null for an exception that was never thrown; appending null adds nothing.
        sb.Append("\r\n").Append(ex.StackTrace);
        var inner = ex.InnerException;
        if (inner != null)
            sb.Append("\r\n    inner: ").Append(inner.GetType().Name).Append(": ").Append(inner.Message);
        // No prefix, because the "!!" marker is already part of the text.
        Write("", sb.ToString());
    }

    private static void Write(string prefix, string message)
    {
        try
        {
            lock (_lock)
            {
                Directory.CreateDirectory(LogDir);
                if (File.Exists(LogPath) && new FileInfo(LogPath).Length > MaxBytes)
                {
                    string old = LogPath + ".old";
                    // File.Move without overwrite throws if the target exists, so the old copy is
                    // deleted first.
                    if (File.Exists(old)) File.Delete(old);
                    File.Move(LogPath, old);
                }
                File.AppendAllText(LogPath,
                    $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}  {prefix}{message}\r\n", Encoding.UTF8);
            }
        }
        catch { /* diagnostics must never kill the app */ }
    }
}
