namespace CalnoZo;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        var splash = new SplashForm();
        splash.SetStatus("CalnoZo wird gestartet …");
        splash.Show();
        splash.Update();
        var main = new MainForm();
        main.Shown += (_, _) => splash.Close();
        Application.Run(main);
    }
}
