using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalnoZo;

internal record UpdateInfo(
    [property: JsonPropertyName("version")] string Version,
    [property: JsonPropertyName("url")] string? Url,
    [property: JsonPropertyName("sha256")] string? Sha256);

/// Asks the own server whether a newer version is out.
internal static class Updater
{
    private const string ManifestUrl = "https://portal.example/app/update.json";
    private static readonly HttpClient http = new() { Timeout = TimeSpan.FromSeconds(30) };

    /// The assembly version without its revision.
    public static Version Current { get; } = CurrentVersion();

    private static Version CurrentVersion()
    {
        var asmv = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version ?? new Version(1, 0, 0);
        return new Version(asmv.Major, asmv.Minor, Math.Max(0, asmv.Build));
    }

    /// The manifest's update when its version is newer than Current, else null.
    public static async Task<UpdateInfo?> CheckAsync()
    {
        var info = JsonSerializer.Deserialize<UpdateInfo>(await http.GetStringAsync(ManifestUrl));
        return info != null && Version.TryParse(info.Version, out var v) && v > Current ? info : null;
    }
}
