using Xunit;

namespace AtemWidget.Tests;

public class DiagTests : AppDataTest
{
    private static readonly Exception Failure =
        new InvalidOperationException("kaputt", new ArgumentException("innen"));

    [Fact]
    public void Enabled_EachEntryWritesItsLineWithItsMarker()
    {
        Diag.Enabled = true;

        Diag.Log("Position gespeichert");
        Diag.Event("Start");
        Diag.Error("Laden", Failure, fatal: false);
        Diag.Error("Absturz", Failure, fatal: true);

        string log = File.ReadAllText(Diag.LogPath);
        Assert.Contains("     Position gespeichert\r\n", log);
        Assert.Contains("  >> Start\r\n", log);
        Assert.Contains("  !! ERROR  Laden -> InvalidOperationException: kaputt", log);
        Assert.Contains("  !! FATAL  Absturz -> InvalidOperationException: kaputt", log);
        Assert.Contains("\r\n    inner: ArgumentException: innen\r\n", log);
    }

    [Fact]
    public void Disabled_NoEntryWritesAnything()
    {
        Diag.Log("Position gespeichert");
        Diag.Event("Start");
        Diag.Error("Laden", Failure, fatal: true);

        Assert.False(File.Exists(Diag.LogPath));
    }

    // Past 1,000,000 bytes the next entry rolls the log over to .old, replacing an older .old.
    [Theory]
    [InlineData(1_000_000, false)]
    [InlineData(1_000_001, true)]
    public void NextEntry_RollsOverOnlyPastTheSizeLimit(int size, bool rolls)
    {
        Directory.CreateDirectory(Diag.LogDir);
        File.WriteAllText(Diag.LogPath, new string('x', size));
        File.WriteAllText(Diag.LogPath + ".old", "alt");
        Diag.Enabled = true;

        Diag.Log("neu");

        Assert.Equal(rolls ? size : "alt".Length, new FileInfo(Diag.LogPath + ".old").Length);
        string log = File.ReadAllText(Diag.LogPath);
        Assert.Equal(rolls, !log.StartsWith('x'));
        Assert.EndsWith("   neu\r\n", log);
    }
}
