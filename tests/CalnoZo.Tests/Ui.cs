using System.Reflection;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalnoZo.Tests;

/// Runs test code on one Windows Forms thread and opens MainForm there as Program does.
internal static class Ui
{
    public static readonly string Home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
    public static readonly string DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CalnoZo");
    private static readonly Control invoker = StartThread();

    /// What the web view was handed to run in the page during the current test.
    public static StringWriter Output { get; private set; } = new();

    private static Control StartThread()
    {
        Control? c = null;
        using var ready = new ManualResetEventSlim();
        var t = new Thread(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            c = new Control();
            c.CreateControl();
            ready.Set();
            Application.Run();
        }) { IsBackground = true };
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
        ready.Wait();
        return c!;
    }

    /// Runs body on the UI thread with a fresh data folder and closes the windows it opened.
    public static void Run(Func<List<MainForm>, Task> body)
    {
        Reset();
        var forms = new List<MainForm>();
        try { Assert.True(((Task)invoker.Invoke(() => body(forms))).Wait(TimeSpan.FromSeconds(60)), "timed out"); }
        finally { invoker.Invoke(() => forms.ForEach(Close)); }
    }

    /// Empties the user profile and the captured output.
    public static void Reset()
    {
        Assert.StartsWith("/tmp/calnozo-tests/", Home);
        if (Directory.Exists(Home)) Directory.Delete(Home, true);
        Console.SetOut(Output = new StringWriter());
    }

    public static async Task<MainForm> OpenAsync(List<MainForm> forms)
    {
        var form = new MainForm();
        forms.Add(form);
        form.Show();
        await Until(() => Web(form).CoreWebView2?.DocumentTitle.Length > 0);
        return form;
    }

    /// Closes the window and stops its timers, which the process would end on its own.
    private static void Close(MainForm form)
    {
        foreach (var f in typeof(MainForm).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(System.Windows.Forms.Timer)))
            ((System.Windows.Forms.Timer)f.GetValue(form)!).Dispose();
        form.Dispose();
    }

    public static WebView2 Web(MainForm form) => form.Controls.OfType<WebView2>().Single();

    public static CoreWebView2 Core(MainForm form) => Web(form).CoreWebView2!;

    public static void Click(Control control) =>
        typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(control, new object[] { EventArgs.Empty });

    public static async Task Until(Func<bool> done, int seconds = 20)
    {
        for (var end = DateTime.UtcNow.AddSeconds(seconds); !done(); await Task.Delay(20))
            if (DateTime.UtcNow > end) throw new TimeoutException("condition not met");
    }

    /// Raises an event of the web view as a page would.
    public static T Raise<T>(object source, string name, T args)
    {
        var handlers = (Delegate?)source.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(source);
        handlers?.DynamicInvoke(source, args);
        return args;
    }
}
