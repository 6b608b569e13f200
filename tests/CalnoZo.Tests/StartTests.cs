using System.Reflection;

namespace CalnoZo.Tests;

public class StartTests
{
    [Fact]
    public void StartShowsTheMainWindowWithTheChatAndClosesTheSplash()
    {
        Ui.Reset();
        var main = new Thread(() => typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, null));
        main.SetApartmentState(ApartmentState.STA);
        main.Start();
        MainForm? form = null;
        for (var end = DateTime.UtcNow.AddSeconds(20); form == null || (string)form.Invoke(() => form.Text) != "CalnoZo Chat"; Thread.Sleep(50))
        {
            Assert.True(DateTime.UtcNow < end, "the main window did not load the chat");
            try { form = Application.OpenForms.OfType<MainForm>().FirstOrDefault(); } catch (InvalidOperationException) { }
        }
        Assert.Empty(Application.OpenForms.OfType<SplashForm>());
        Assert.Contains("document-created script: addEventListener('keydown'", Ui.Output.ToString());
        form.Invoke(form.Close);
        Assert.True(main.Join(TimeSpan.FromSeconds(10)));
    }
}
