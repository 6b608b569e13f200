namespace CalnoZo.Tests;

public class WindowTests
{
    private static readonly string BoundsFile = Path.Combine(Ui.DataDir, "window.json");

    private static Panel TitleBar(MainForm form) => form.Controls.OfType<Panel>().Single();

    [Fact]
    public void TitleBarCloseButtonClosesTheWindow()
    {
        Ui.Run(async forms =>
        {
            var form = await Ui.OpenAsync(forms);
            Assert.Equal("CalnoZo Chat", TitleBar(form).Controls.OfType<Label>().Single().Text);
            Ui.Click(TitleBar(form).Controls.OfType<CaptionButton>().Single(b => b.ButtonKind == CaptionButton.Kind.Close));
            Assert.False(form.Visible);
        });
    }

    [Fact]
    public void BoundsAreRestoredAtStartAndSavedOnClose()
    {
        Ui.Run(async forms =>
        {
            Directory.CreateDirectory(Ui.DataDir);
            File.WriteAllText(BoundsFile, "{\"X\":100,\"Y\":80,\"W\":900,\"H\":600,\"Max\":false}");
            var form = await Ui.OpenAsync(forms);
            Assert.Equal(new Rectangle(100, 80, 900, 600), form.Bounds);
            form.Bounds = new Rectangle(120, 90, 1000, 700);
            form.Close();
            Assert.Equal("{\"X\":120,\"Y\":90,\"W\":1000,\"H\":700,\"Max\":false}", File.ReadAllText(BoundsFile));
        });
    }

    [Theory]
    [InlineData(-5000, 80, 900, 600)]   // on no screen
    [InlineData(100, 80, 400, 600)]     // narrower than 480
    public void SavedBoundsOffScreenOrTooSmallAreIgnoredButTheMaximisedFlagIsKept(int x, int y, int w, int h)
    {
        Ui.Run(forms =>
        {
            Directory.CreateDirectory(Ui.DataDir);
            File.WriteAllText(BoundsFile, $"{{\"X\":{x},\"Y\":{y},\"W\":{w},\"H\":{h},\"Max\":true}}");
            var form = new MainForm();
            forms.Add(form);
            Assert.Equal(FormStartPosition.CenterScreen, form.StartPosition);
            Assert.Equal(new Size(1280, 800), form.Size);
            Assert.Equal(FormWindowState.Maximized, form.WindowState);
            return Task.CompletedTask;
        });
    }

    [Fact]
    public void FullscreenElementFillsTheScreenWithoutTitleBarAndBack()
    {
        Ui.Run(async forms =>
        {
            var form = await Ui.OpenAsync(forms);
            var core = Ui.Core(form);
            var before = form.Bounds;
            core.ContainsFullScreenElement = true;
            Ui.Raise<object?>(core, "ContainsFullScreenElementChanged", null);
            Assert.Equal(Screen.FromControl(form).Bounds, form.Bounds);
            Assert.False(TitleBar(form).Visible);
            Assert.Equal(Padding.Empty, form.Padding);

            core.ContainsFullScreenElement = false;
            Ui.Raise<object?>(core, "ContainsFullScreenElementChanged", null);
            Assert.Equal(before, form.Bounds);
            Assert.True(TitleBar(form).Visible);
            Assert.Equal(new Padding(3), form.Padding);
        });
    }
}
