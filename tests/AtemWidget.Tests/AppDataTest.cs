using Xunit;

// All tests share the program's own folder and the static Diag.Enabled, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AtemWidget.Tests;

/// <summary>
/// Each test starts and ends with logging off and without the files the program writes to
/// Diag.LogDir; the folder goes too once it is empty.
/// </summary>
public abstract class AppDataTest : IDisposable
{
    protected AppDataTest() => Clean();

    public void Dispose() => Clean();

    private static void Clean()
    {
        Diag.Enabled = false;
        foreach (string file in new[] { ConfigStore.ConfigPath, Diag.LogPath, Diag.LogPath + ".old" })
            if (File.Exists(file)) File.Delete(file);
        if (Directory.Exists(Diag.LogDir) && !Directory.EnumerateFileSystemEntries(Diag.LogDir).Any())
            Directory.Delete(Diag.LogDir);
    }
}
