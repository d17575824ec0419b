// Stand-in for the WPF-UI control library, which NuGet does not serve here: only the controls and
// members that SettingsWindow uses, built on plain WPF controls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Controls")]

namespace Wpf.Ui.Controls;

public class FluentWindow : Window
{
}

/// <summary>Shows Title as the bar's text.</summary>
public class TitleBar : TextBlock
{
    public TitleBar() => Padding = new Thickness(16, 8, 16, 0);

    public string Title { get => Text; set => Text = value; }
}

/// <summary>A CheckBox is a ToggleButton that shows its state next to its Content.</summary>
public class ToggleSwitch : CheckBox
{
}

public enum ControlAppearance
{
    Secondary,
    Primary,
}

public class Button : System.Windows.Controls.Button
{
    public ControlAppearance Appearance { get; set; }
}
