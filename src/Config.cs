/*
 * Settings with their defaults: a five-minute interval, a four-second pulse, and opacities from
 * 0.25 idle to 0.95 active. Left and Top stay null until set.
 */
namespace AtemWidget;

public class Config
{
    public double IntervalMinutes { get; set; } = 5;
    public double PulseSeconds { get; set; } = 4;
    public double IdleOpacity { get; set; } = 0.25;
    public double ActiveOpacity { get; set; } = 0.95;
    public double Size { get; set; } = 90;
    public string ColorScheme { get; set; } = "Blau";
    public string Theme { get; set; } = "System";
    public double? Left { get; set; }
    public double? Top { get; set; }
    public bool Paused { get; set; } = false;
    public bool Debug { get; set; } = false;
}
