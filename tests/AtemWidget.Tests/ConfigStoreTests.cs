using System.Text.Json;
using Xunit;

namespace AtemWidget.Tests;

public class ConfigStoreTests : AppDataTest
{
    // A stored position of 0,0 stays 0,0, and no stored position stays null.
    [Theory]
    [InlineData(0.0)]
    [InlineData(null)]
    public void Save_ThenLoad_GivesBackTheSavedValues(double? position)
    {
        var saved = new Config
        {
            IntervalMinutes = 12, PulseSeconds = 7.5, IdleOpacity = 0.3, ActiveOpacity = 0.8, Size = 150,
            ColorScheme = "Grün", Theme = "Dunkel", Left = position, Top = position, Paused = true, Debug = true,
        };

        ConfigStore.Save(saved);
        Config loaded = ConfigStore.Load();

        Assert.Equal(JsonSerializer.Serialize(saved), JsonSerializer.Serialize(loaded));
        Assert.Equal(position, loaded.Left);
        Assert.Equal(position, loaded.Top);
    }

    // A missing file is no error; an unreadable one goes to the debug log.
    [Theory]
    [InlineData(null)]
    [InlineData("{ \"Size\": ")]
    public void Load_MissingOrUnreadableFile_GivesTheDefaults(string? content)
    {
        Diag.Enabled = true;
        if (content != null)
        {
            Directory.CreateDirectory(Diag.LogDir);
            File.WriteAllText(ConfigStore.ConfigPath, content);
        }

        Config loaded = ConfigStore.Load();

        Assert.Equal(JsonSerializer.Serialize(new Config()), JsonSerializer.Serialize(loaded));
        Assert.Equal(content != null, File.Exists(Diag.LogPath) && File.ReadAllText(Diag.LogPath).Contains("ConfigStore.Load"));
    }
}
