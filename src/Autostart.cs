/*
 * Reports and toggles whether the app starts at sign-in, picking the mechanism by whether the
 * process has package identity. With identity it uses the WinRT StartupTask for TaskId. Without
 * identity it reads or writes a quoted process-path value named AppName under the current user's
 * Run key. Both public methods return the state as read back, and failures are swallowed.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace AtemWidget;

/// <summary>
/// Preferred route: Windows Startup Task (via WinRT). Under MSIX the system
/// handles the toggle. Fallback (portable): plain HKCU\Run registry value.
/// </summary>
internal static class Autostart
{
    private const string TaskId = "AtemWidgetStartup";
    private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
    private const string AppName = "AtemWidget";

    // --- Package detection: run without MSIX identity => StartupTask unusable ---

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    private static extern int GetCurrentPackageFullName(ref int packageFullNameLength, System.Text.StringBuilder? packageFullName);

    private const int APPMODEL_ERROR_NO_PACKAGE = 15700;

    public static bool IsPackaged
    {
        get
        {
            try
            {
                int len = 0;
                // A zero length and null buffer only probe: an unpackaged process gets 15700, and
                // any other code counts as packaged.
                int rc = GetCurrentPackageFullName(ref len, null);
                return rc != APPMODEL_ERROR_NO_PACKAGE;
            }
            catch { return false; }
        }
    }

    public static async Task<bool> IsEnabledAsync()
    {
        if (!IsPackaged) return RegistryEnabled();
        try
        {
            var task = await Windows.ApplicationModel.StartupTask.GetAsync(TaskId);
            return IsEnabledState(task.State);
        }
        catch { return false; }
    }

    public static async Task<bool> SetEnabledAsync(bool enable)
    {
        if (!IsPackaged)
        {
            SetRegistry(enable);
            // Reading back means a write that SetRegistry silently failed reports false.
            return enable && RegistryEnabled();
        }
        try
        {
            var task = await Windows.ApplicationModel.StartupTask.GetAsync(TaskId);
            if (enable)
            {
                var state = await task.RequestEnableAsync(); // may show a Windows dialog
                return IsEnabledState(state);
            }
            task.Disable();
            return false;
        }
        catch
        {
            // When the StartupTask calls throw, the state is re-read rather than assumed; that
            // read gives false if it throws too.
            return await IsEnabledAsync(); // Fallback: reported state
        }
    }

    /// <summary>
    /// EnabledByPolicy also counts as on.
    /// </summary>
    private static bool IsEnabledState(Windows.ApplicationModel.StartupTaskState state) =>
        state == Windows.ApplicationModel.StartupTaskState.Enabled
        || state == Windows.ApplicationModel.StartupTaskState.EnabledByPolicy;

    // --- Fallback: HKCU\Run ---

    private static bool RegistryEnabled()
    {
        try
        {
            using var k = Registry.CurrentUser.OpenSubKey(RunKey);
            // A missing key, a missing value, a non-string value or an empty string all read as
            // disabled.
            return (k?.GetValue(AppName) as string) is { Length: > 0 };
        }
        catch { return false; }
    }

    private static void SetRegistry(bool enable)
    {
        try
        {
            // Creates the Run key when it does not exist yet.
            using var k = Registry.CurrentUser.OpenSubKey(RunKey, writable: true)
                          ?? Registry.CurrentUser.CreateSubKey(RunKey, writable: true);
            // The quotes keep a path with spaces as one command.
            if (enable) k.SetValue(AppName, "\"" + Environment.ProcessPath + "\"");
            else k.DeleteValue(AppName, throwOnMissingValue: false);
        }
        catch { /* optional */ }
    }
}
