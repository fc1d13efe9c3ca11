using System;
using System.Globalization;
using System.Windows.Forms;
using Serilog;

/// <summary>
/// The desktop UI program: connects to the running service's local pipe and shows the
/// connected-users popup when the service asks. Argument: the pipe's socket path (default
/// RuntimeSession.DefaultSocketPath).
/// </summary>
internal static class Program
{
    [STAThread]
    private static void Main(string[] args)
    {
        Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.ThreadException += (sender, e) => Log.Error(e.Exception, "Desktop UI error");

        using var runtime = new RuntimeSession(args.Length > 0 ? args[0] : null);
        var popup = new ConnectedUsersPopup(runtime, CultureInfo.CurrentUICulture);
        runtime.EventAccessor += (kind, data) =>
        {
            if (kind == SessionEventKind.UpdateLanguage)
                popup.BeginInvoke(new Action(() => ((IPopupHost)popup).RefreshForCulture(CultureInfo.GetCultureInfo((string)data))));
        };
        runtime.Start();
        // The popup shows itself when the service lists supervisors; the loop runs until the
        // process ends.
        Application.Run();
    }
}
