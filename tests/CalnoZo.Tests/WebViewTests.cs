using Microsoft.Web.WebView2.Core;

namespace CalnoZo.Tests;

public class WebViewTests
{
    private const string Chat = "https://portal.example/chat/";
    private static readonly string Token = new string('a', 32) + new string('7', 32);
    private static readonly string TokenFile = Path.Combine(Ui.DataDir, "login.dat");

    private static void Post(CoreWebView2 core, string message) =>
        Ui.Raise(core, "WebMessageReceived", new CoreWebView2WebMessageReceivedEventArgs { WebMessageAsString = message });

    [Fact]
    public void ForeignAddressesAndNewWindowsAreHandedToTheSystemBrowser()
    {
        Ui.Run(async forms =>
        {
            var core = Ui.Core(await Ui.OpenAsync(forms));
            bool Cancelled(string uri) => Ui.Raise(core, "NavigationStarting", new CoreWebView2NavigationStartingEventArgs { Uri = uri }).Cancel;
            Assert.False(Cancelled(Chat));
            Assert.False(Cancelled("https://cdn.portal.example/a.png"));
            Assert.True(Cancelled("https://elsewhere.example/"));
            Assert.True(Cancelled("https://notportal.example/"));
            Assert.True(Cancelled("http://portal.example/chat/"));
            Assert.True(Ui.Raise(core, "NewWindowRequested", new CoreWebView2NewWindowRequestedEventArgs { Uri = Chat }).Handled);
        });
    }

    [Fact]
    public void FailedNavigationShowsTheErrorPageButACancelledOneDoesNot()
    {
        Ui.Run(async forms =>
        {
            var core = Ui.Core(await Ui.OpenAsync(forms));
            Ui.Raise(core, "NavigationCompleted", new CoreWebView2NavigationCompletedEventArgs { WebErrorStatus = CoreWebView2WebErrorStatus.OperationCanceled });
            Assert.DoesNotContain("Keine Verbindung", core.Document);
            Ui.Raise(core, "NavigationCompleted", new CoreWebView2NavigationCompletedEventArgs { WebErrorStatus = CoreWebView2WebErrorStatus.CannotConnect });
            Assert.Contains("Keine Verbindung", core.Document);
            Assert.Contains("Erneut versuchen", core.Document);
        });
    }

    [Fact]
    public void ZoomMessagesSetTheZoomWithinItsBounds()
    {
        Ui.Run(async forms =>
        {
            var form = await Ui.OpenAsync(forms);
            var core = Ui.Core(form);
            Post(core, "zoom+");
            Assert.Equal(1.1, Ui.Web(form).ZoomFactor, 6);
            for (int i = 0; i < 30; i++) Post(core, "zoom+");
            Assert.Equal(3.0, Ui.Web(form).ZoomFactor, 6);
            for (int i = 0; i < 40; i++) Post(core, "zoom-");
            Assert.Equal(0.5, Ui.Web(form).ZoomFactor, 6);
            Post(core, "zoom0");
            Assert.Equal(1.0, Ui.Web(form).ZoomFactor, 6);
        });
    }

    [Fact]
    public void LoginTokenIsStoredProtectedAndHandedToThePageAtTheNextStart()
    {
        Ui.Run(async forms =>
        {
            Post(Ui.Core(await Ui.OpenAsync(forms)), "token:" + Token);
            Assert.DoesNotContain(Token, File.ReadAllText(TokenFile));
            var core = Ui.Core(await Ui.OpenAsync(forms));
            Assert.Contains("localStorage.setItem('zenmedex_token','" + Token + "')", Ui.Output.ToString());

            Post(core, "token:");   // logged out in the page: the next page load gets no token back
            var seen = Ui.Output.ToString().Length;
            core.NavigateToString("<title>reload</title>");
            Assert.Contains("document-created script: addEventListener('keydown'", Ui.Output.ToString().Substring(seen));
            Assert.DoesNotContain(Token, Ui.Output.ToString().Substring(seen));
        });
    }

    [Fact]
    public void OnlyA64HexTokenIsStoredAndAnEmptyOneLogsOut()
    {
        Ui.Run(async forms =>
        {
            var core = Ui.Core(await Ui.OpenAsync(forms));
            Post(core, "token:" + Token.Substring(1));
            Post(core, "token:" + Token.ToUpperInvariant());
            Post(core, "hello");
            Assert.False(File.Exists(TokenFile));
            Post(core, "token:" + Token);
            Assert.True(File.Exists(TokenFile));
            Post(core, "token:");
            Assert.False(File.Exists(TokenFile));
        });
    }

    [Fact]
    public void OwnSiteGetsItsPermissionsAndOthersKeepTheDefault()
    {
        Ui.Run(async forms =>
        {
            var core = Ui.Core(await Ui.OpenAsync(forms));
            CoreWebView2PermissionState Ask(string uri, CoreWebView2PermissionKind kind) =>
                Ui.Raise(core, "PermissionRequested", new CoreWebView2PermissionRequestedEventArgs { Uri = uri, PermissionKind = kind }).State;
            foreach (var kind in new[] { CoreWebView2PermissionKind.Microphone, CoreWebView2PermissionKind.Camera, CoreWebView2PermissionKind.Notifications,
                         CoreWebView2PermissionKind.ClipboardRead, CoreWebView2PermissionKind.Autoplay })
                Assert.Equal(CoreWebView2PermissionState.Allow, Ask(Chat, kind));
            Assert.Equal(CoreWebView2PermissionState.Default, Ask(Chat, CoreWebView2PermissionKind.Geolocation));
            Assert.Equal(CoreWebView2PermissionState.Default, Ask("https://elsewhere.example/", CoreWebView2PermissionKind.Camera));
        });
    }

    [Fact]
    public void ContextMenuKeepsOnlyItsItemsWithoutStraySeparators()
    {
        Ui.Run(async forms =>
        {
            var core = Ui.Core(await Ui.OpenAsync(forms));
            CoreWebView2ContextMenuItem Item(string name) => new() { Name = name };
            CoreWebView2ContextMenuItem Separator() => new() { Kind = CoreWebView2ContextMenuItemKind.Separator };
            var menu = Ui.Raise(core, "ContextMenuRequested", new CoreWebView2ContextMenuRequestedEventArgs
            {
                MenuItems = { Separator(), Item("back"), Item("cut"), Separator(), Separator(), Item("inspect"), Item("copy"), Separator(), Item("reload") },
            });
            Assert.Equal(new[] { "cut", "", "copy" }, menu.MenuItems.Select(i => i.Name));
            Assert.False(menu.Handled);

            var foreign = Ui.Raise(core, "ContextMenuRequested", new CoreWebView2ContextMenuRequestedEventArgs { MenuItems = { Item("back"), Separator(), Item("reload") } });
            Assert.Empty(foreign.MenuItems);
            Assert.True(foreign.Handled);
        });
    }

    [Fact]
    public void DownloadGoesToTheDownloadsFolderUnderAFreeNameAndIsShownWhenComplete()
    {
        Ui.Run(async forms =>
        {
            var form = await Ui.OpenAsync(forms);
            var downloads = Path.Combine(Ui.Home, "Downloads");
            Directory.CreateDirectory(downloads);
            File.WriteAllText(Path.Combine(downloads, "report.pdf"), "");
            File.WriteAllText(Path.Combine(downloads, "report (1).pdf"), "");

            var download = Ui.Raise(Ui.Core(form), "DownloadStarting", new CoreWebView2DownloadStartingEventArgs { ResultFilePath = "/elsewhere/report.pdf" });
            Assert.True(download.Handled);
            Assert.Equal(Path.Combine(downloads, "report (2).pdf"), download.ResultFilePath);

            var bar = form.Controls.OfType<UpdateBar>().Single();
            Ui.Raise<object?>(download.DownloadOperation, "StateChanged", null);
            await Task.Delay(100);
            Assert.False(bar.Visible);
            download.DownloadOperation.State = CoreWebView2DownloadState.Completed;
            Ui.Raise<object?>(download.DownloadOperation, "StateChanged", null);
            await Ui.Until(() => bar.Visible);
            Assert.Equal(new[] { "Heruntergeladen", "report (2).pdf" }, bar.Controls.OfType<Label>().Select(l => l.Text));
            Assert.Equal("Im Ordner zeigen", bar.Controls.OfType<Button>().Single().Text);
        });
    }

    [Fact]
    public void WindowTitleFollowsTheDocumentTitle()
    {
        Ui.Run(async forms =>
        {
            var form = await Ui.OpenAsync(forms);
            Assert.Equal("CalnoZo Chat", form.Text);
            Ui.Core(form).NavigateToString("<p>no title</p>");
            Assert.Equal("CalnoZo", form.Text);
        });
    }
}
