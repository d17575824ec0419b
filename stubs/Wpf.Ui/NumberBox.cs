// Stand-in for the WPF-UI control library, which NuGet does not serve here.
using System.Globalization;
using System.Windows.Controls;

namespace Wpf.Ui.Controls;

/// <summary>
/// A text box whose Value follows the text: empty or unparsable text gives null. Setting Value
/// shows it as text. The limits are kept for the XAML; the caller clamps the value itself.
/// </summary>
public class NumberBox : TextBox
{
    public double? Value
    {
        get => double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double value) ? value : null;
        set => Text = value?.ToString(CultureInfo.CurrentCulture) ?? "";
    }

    public double Minimum { get; set; }
    public double Maximum { get; set; }
    public double SmallChange { get; set; }
}
