using System.Windows;

namespace AtemWidget;

public partial class App : Application
{
    // Global crash logging: without this, any unhandled C# exception kills the
    // process instantly and the widget just vanishes without trace.
    protected override void OnStartup(StartupEventArgs e)
    {
        // Registered before base.OnStartup so the handlers are in place before any Startup event
        // handler runs.
        DispatcherUnhandledException += (_, args) =>
        {
            // Diag.Error writes nothing while Diag.Enabled is false, so with logging off the
            // exception is still swallowed but leaves no trace.
            Diag.Error("DispatcherUnhandledException", args.Exception, fatal: false);
            args.Handled = true;   // keep the widget alive and leave a trace
        };
        // This handler cannot keep the process alive; it only records the crash, marked fatal when
        // the runtime is terminating.
        AppDomain.CurrentDomain.UnhandledException += (_, args) =>
        {
            if (args.ExceptionObject is Exception ex)
                Diag.Error("AppDomain.UnhandledException", ex, fatal: args.IsTerminating);
            else
                Diag.Event("AppDomain.UnhandledException (kein Exception-Objekt), terminating=" + args.IsTerminating);
        };
        System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (_, args) =>
        {
            Diag.Error("UnobservedTaskException", args.Exception, fatal: false);
            // Marks the exception observed, so the runtime does not escalate it.
            args.SetObserved();
        };
        SessionEnding += (_, args) => Diag.Event($"SessionEnding (ReasonSessionEnding={args.ReasonSessionEnding})");
        Exit += (_, args) => Diag.Event($"Application.Exit (Code {args.ApplicationExitCode})");

        base.OnStartup(e);
    }
}
