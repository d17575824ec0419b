using System.IO;
using System.Text.Json;

namespace AtemWidget;

/// <summary>
/// Loads and saves Config as JSON (%AppData%\AtemWidget\config.json, beside the debug log).
/// Neither direction ever kills the app: failures go to the debug log.
/// </summary>
internal static class ConfigStore
{
    public static string ConfigPath { get; } = Path.Combine(Diag.LogDir, "config.json");

    /// <summary>A missing or unreadable file gives the defaults.</summary>
    public static Config Load()
    {
        try
        {
            if (File.Exists(ConfigPath))
                return JsonSerializer.Deserialize<Config>(File.ReadAllText(ConfigPath)) ?? new Config();
        }
        catch (Exception ex) { Diag.Error("ConfigStore.Load", ex, fatal: false); }
        return new Config();
    }

    public static void Save(Config cfg)
    {
        try
        {
            Directory.CreateDirectory(Diag.LogDir);
            File.WriteAllText(ConfigPath, JsonSerializer.Serialize(cfg, new JsonSerializerOptions { WriteIndented = true }));
        }
        catch (Exception ex) { Diag.Error("ConfigStore.Save", ex, fatal: false); }
    }
}
