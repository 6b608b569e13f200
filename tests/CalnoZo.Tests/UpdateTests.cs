namespace CalnoZo.Tests;

/// The auto-update against the portal.example replacement, whose update manifest each test writes.
public class UpdateTests : IDisposable
{
    private const string Manifest = "/tmp/calnozo-portal/app/update.json";
    private const string Installer = "https://portal.example/download/CalnoZo-Setup.exe";
    private static readonly string Sha256 = new('0', 64);
    private static readonly string Download = Path.Combine(Path.GetTempPath(), "CalnoZo-Update", "CalnoZo-Setup-9.9.9.exe");
    private readonly string served = File.ReadAllText(Manifest);

    public void Dispose() => File.WriteAllText(Manifest, served);

    private static void Offer(string version, string url, string? sha256) =>
        File.WriteAllText(Manifest, $"{{\"version\":\"{version}\",\"url\":\"{url}\"" + (sha256 == null ? "}" : $",\"sha256\":\"{sha256}\"}}"));

    private static async Task<UpdatePill> OfferedAsync(List<MainForm> forms)
    {
        var form = await Ui.OpenAsync(forms);
        var pill = form.Controls.OfType<Panel>().Single().Controls.OfType<UpdatePill>().Single();
        await Ui.Until(() => pill.Visible);
        return pill;
    }

    [Fact]
    public void NewerVersionIsOfferedInTheTitleBar()
    {
        Offer("9.9.9", Installer, Sha256);
        Ui.Run(async forms => Assert.Equal("⬆ Update 9.9.9", (await OfferedAsync(forms)).Text));
    }

    [Fact]
    public async Task SameVersionIsNotOffered()
    {
        Offer("1.0.0", Installer, Sha256);
        Assert.Null(await Updater.CheckAsync());
    }

    [Theory]
    [InlineData(Installer, "Update beschädigt heruntergeladen")]
    [InlineData("https://portal.example/download/missing.exe", "Update konnte nicht geladen werden")]
    public void FailedDownloadShowsTheErrorBarWithRetry(string url, string error)
    {
        Offer("9.9.9", url, Sha256);
        Ui.Run(async forms =>
        {
            var pill = await OfferedAsync(forms);
            Ui.Click(pill);
            var bar = pill.FindForm().Controls.OfType<UpdateBar>().Single();
            await Ui.Until(() => bar.Controls.OfType<Label>().First().Text == error);
            Assert.Equal("Erneut versuchen", bar.Controls.OfType<Button>().Single().Text);
            Assert.Equal("⬆ Update 9.9.9", pill.Text);
            Assert.False(File.Exists(Download));
        });
    }

    [Theory]
    [InlineData("http://portal.example/download/CalnoZo-Setup.exe", "0")]
    [InlineData("https://elsewhere.example/CalnoZo-Setup.exe", "0")]
    [InlineData(Installer, null)]
    public void UpdateFromAnotherServerOrWithoutSha256IsNotDownloaded(string url, string? sha256)
    {
        Offer("9.9.9", url, sha256 == null ? null : Sha256);
        Ui.Run(async forms =>
        {
            var pill = await OfferedAsync(forms);
            Ui.Click(pill);
            Assert.Equal("⬆ Update 9.9.9", pill.Text);
            Assert.False(pill.FindForm().Controls.OfType<UpdateBar>().Single().Visible);
            Assert.False(File.Exists(Download));
        });
    }
}
