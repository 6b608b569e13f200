// Stand-in for Windows' media sessions (Windows.Media.Control), which no served package gives net48:
// the members MainForm calls, with no sessions on this machine.
namespace Windows.Media.Control;

public class GlobalSystemMediaTransportControlsSessionManager
{
    public static Task<GlobalSystemMediaTransportControlsSessionManager> RequestAsync() => Task.FromResult(new GlobalSystemMediaTransportControlsSessionManager());

    public IReadOnlyList<GlobalSystemMediaTransportControlsSession> GetSessions() => Array.Empty<GlobalSystemMediaTransportControlsSession>();
}

public class GlobalSystemMediaTransportControlsSession
{
    public string SourceAppUserModelId { get; } = "";
    public GlobalSystemMediaTransportControlsSessionPlaybackInfo GetPlaybackInfo() => new();
    public Task<GlobalSystemMediaTransportControlsSessionMediaProperties> TryGetMediaPropertiesAsync() => Task.FromResult(new GlobalSystemMediaTransportControlsSessionMediaProperties());
}

public enum GlobalSystemMediaTransportControlsSessionPlaybackStatus { Closed, Opened, Changing, Stopped, Playing, Paused }

public class GlobalSystemMediaTransportControlsSessionPlaybackInfo
{
    public GlobalSystemMediaTransportControlsSessionPlaybackStatus PlaybackStatus { get; }
}

public class GlobalSystemMediaTransportControlsSessionMediaProperties
{
    public string Title { get; } = "";
    public string Artist { get; } = "";
}
