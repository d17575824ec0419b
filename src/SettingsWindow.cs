/*
 * Lets the user edit the owner window's shared Config. The constructor copies config values into
 * the controls. Theme, color scheme, pause, debug and autostart changes go to the owner at once,
 * while the numeric fields are written back only on Apply. The _initializing flag mutes the
 * handlers whenever code itself sets a control's state.
 */
using System;
using System.Linq;
using System.Windows;
using Wpf.Ui.Controls;

namespace AtemWidget;

public partial class SettingsWindow
{
    private readonly MainWindow _owner;
    private readonly Config _cfg;
    /// <summary>
    /// Starts true so the constructor's control assignments don't fire handlers; every programmatic
    /// state change must be wrapped by setting it true, then false.
    /// </summary>
    private bool _initializing = true;

    public SettingsWindow(MainWindow owner)
    {
        _owner = owner;
        _cfg = owner.Cfg;
        InitializeComponent();

        // Any theme string other than "Dunkel" or "Hell" selects index 2.
        DesignBox.SelectedIndex = _cfg.Theme switch { "Dunkel" => 0, "Hell" => 1, _ => 2 };
        foreach (var rb in SchemeGrid.Children.OfType<System.Windows.Controls.RadioButton>())
            rb.IsChecked = rb.Content as string == _cfg.ColorScheme;

        SizeBox.Value = _cfg.Size;
        IntervalBox.Value = _cfg.IntervalMinutes;
        PulseBox.Value = _cfg.PulseSeconds;
        IdleBox.Value = _cfg.IdleOpacity;
        ActiveBox.Value = _cfg.ActiveOpacity;
        PauseSwitch.IsChecked = _cfg.Paused;
        DebugSwitch.IsChecked = _cfg.Debug;
        _initializing = false;

        Loaded += async (_, __) =>
        {
            _initializing = true;
            // If the read throws, the switch keeps its previous state.
            try { AutostartSwitch.IsChecked = await _owner.GetAutostartAsync(); } catch { }
            _initializing = false;
        };
    }

    private void DesignBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        if (_initializing) return;
        string theme = DesignBox.SelectedIndex switch { 0 => "Dunkel", 1 => "Hell", _ => "System" };
        _owner.PersistTheme(theme);
    }

    private void Scheme_Checked(object sender, RoutedEventArgs e)
    {
        if (_initializing) return;
        if (sender is System.Windows.Controls.RadioButton rb && rb.Content is string colorScheme)
            _owner.LivePreviewColorScheme(colorScheme);
    }

    private async void Autostart_Toggled(object sender, RoutedEventArgs e)
    {
        if (_initializing) return;
        bool desired = AutostartSwitch.IsChecked == true;
        // The owner returns the resulting state, which may differ from the requested one.
        bool actual = await _owner.SetAutostartAsync(desired);
        // Muted so that setting the switch to the actual state doesn't re-enter this handler.
        _initializing = true;
        AutostartSwitch.IsChecked = actual;
        _initializing = false;
    }

    private void Pause_Toggled(object sender, RoutedEventArgs e)
    {
        if (_initializing) return;
        _owner.SetPaused(PauseSwitch.IsChecked == true);
    }

    private void Debug_Toggled(object sender, RoutedEventArgs e)
    {
        if (_initializing) return;
        _owner.SetDebug(DebugSwitch.IsChecked == true);
    }

    private void OpenLog_Click(object sender, RoutedEventArgs e) => _owner.OpenLogFolder();

    private void Preview_Click(object sender, RoutedEventArgs e) => _owner.LivePulse();

    private void Apply_Click(object sender, RoutedEventArgs e)
    {
        // An empty box keeps the current value; out-of-range input is clamped, e.g. a Size of 500
        // becomes 400.
        _cfg.Size = Clamp(SizeBox.Value, _cfg.Size, 30, 400);
        _cfg.IntervalMinutes = Clamp(IntervalBox.Value, _cfg.IntervalMinutes, 0.05, 1440);
        _cfg.PulseSeconds = Clamp(PulseBox.Value, _cfg.PulseSeconds, 0.8, 60);
        _cfg.IdleOpacity = Clamp(IdleBox.Value, _cfg.IdleOpacity, 0.02, 1);
        _cfg.ActiveOpacity = Clamp(ActiveBox.Value, _cfg.ActiveOpacity, 0.05, 1);
        _owner.ApplyAfterSettings();
        Close();
    }

    /// <summary>
    /// A null value is replaced by the fallback before clamping, so the fallback is clamped too.
    /// </summary>
    private static double Clamp(double? value, double fallback, double min, double max)
        => Math.Clamp(value ?? fallback, min, max);
}
