// Stand-in for the notifications SenderInfo endpoint, which cannot be reached from this machine.
// It answers POST {"UserJWT": "<jwt>"} with {"AppList": [...]}: the apps that the JWT's user
// (the payload's "sub" claim) may send notifications from, read from senders.json beside it.
// The JWT's signature is NOT checked; an unreadable JWT gets 400, an unknown user an empty list.
// Start: dotnet run --project stubs/NotificationsApi -- <port>   (listens on 127.0.0.1 only)
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace NotificationsApi;

public static class SenderInfoServer
{
    public static void Main(string[] args)
    {
        var listener = Start(int.Parse(args[0]), Path.Combine(AppContext.BaseDirectory, "senders.json"));
        Console.WriteLine($"listening on {listener.Prefixes.First()}");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts answering on http://127.0.0.1:port/ in the background.</summary>
    public static HttpListener Start(int port, string dataFile)
    {
        var senders = JsonNode.Parse(File.ReadAllText(dataFile))!.AsObject();
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                using var reader = new StreamReader(context.Request.InputStream);
                var user = UserOf(await reader.ReadToEndAsync());
                context.Response.StatusCode = user is null ? 400 : 200;
                var body = Encoding.UTF8.GetBytes(user is null ? "unreadable JWT" : new JsonObject { ["AppList"] = senders[user]?.DeepClone() ?? new JsonArray() }.ToJsonString());
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });
        return listener;
    }

    /// <summary>The "sub" claim of the posted JWT's payload, or null when it cannot be read.</summary>
    static string? UserOf(string requestBody)
    {
        try
        {
            var payload = JsonNode.Parse(requestBody)!["UserJWT"]!.GetValue<string>().Split('.')[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            return JsonNode.Parse(Convert.FromBase64String(payload))!["sub"]!.GetValue<string>();
        }
        catch (Exception)
        {
            return null;
        }
    }
}
