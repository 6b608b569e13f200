using System.Diagnostics;
using System.Reflection;

namespace CalnoZo.Tests;

public class ActivityTests
{
    [Fact]
    public void RunningKnownGameIsSentToThePageAndNotAgainWithinTheMinute()
    {
        Ui.Run(async forms =>
        {
            var form = await Ui.OpenAsync(forms);
            var game = Path.Combine(Ui.Home, "Terraria");
            File.Copy("/bin/sleep", game);
            using var process = Process.Start(game, "30");
            try
            {
                var scan = typeof(MainForm).GetMethod("ScanActivityAsync", BindingFlags.Instance | BindingFlags.NonPublic)!;
                await (Task)scan.Invoke(form, null)!;
                await (Task)scan.Invoke(form, null)!;
                var sent = Ui.Output.ToString().Split('\n').Where(l => l.Contains("Terraria")).ToList();
                Assert.Equal("script: window.zenmedexActivity&&window.zenmedexActivity({\"type\":\"game\",\"name\":\"Terraria\",\"detail\":\"\"})", Assert.Single(sent).Trim());
            }
            finally { process.Kill(); }
        });
    }
}
