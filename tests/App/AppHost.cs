using Android.OS;
using AndroidHost;

namespace Tests.App;

/// <summary>
/// The app started once, as the host runner starts it, with its files in a fresh folder.
/// </summary>
static class AppHost
{
    static readonly Lazy<AndroidDevice> Started = new(() =>
    {
        Microsoft.Maui.Storage.FileSystem.AppDataDirectory = Directory.CreateTempSubdirectory("obvedex-test").FullName;
        var device = new AndroidDevice();
        device.Start();
        StartLog = DeviceLog.Lines.ToList();
        return device;
    });

    public static List<string> StartLog { get; private set; } = new();

    /// <summary>The started app, its activity relaunched if it has quit, with an empty device log.</summary>
    public static AndroidDevice Device
    {
        get
        {
            var device = Started.Value;
            if (device.Activity.IsFinishing) device.OnMainThread(device.Launch);
            DeviceLog.Lines.Clear();
            return device;
        }
    }

    /// <summary>Runs the lines and returns what the page and the device received.</summary>
    public static List<string> Run(params string[] lines)
    {
        var device = Device;
        foreach (var line in lines) device.Handle(line);
        return DeviceLog.Lines.ToList();
    }

    /// <summary>The JSON messages the page received, in order.</summary>
    public static List<Newtonsoft.Json.Linq.JObject> PageMessages(IEnumerable<string> log) =>
        log.Where(l => l.StartsWith("page <= crossCommReceived(")).Select(l => Newtonsoft.Json.Linq.JObject.Parse(l["page <= crossCommReceived(".Length..^2])).ToList();
}
