/*
 * Checks app start and how the web view reacts to connectivity changes, back presses and malformed
 * bridge messages.
 */
using System.Text.RegularExpressions;

namespace Tests.App;

public class StartTests
{
    [Fact]
    public void A1_Start_loads_the_web_app_with_the_apps_version_and_build()
    {
        // Reading Device starts the app once, and StartLog keeps the lines logged by that start
        // before any later clear.
        _ = AppHost.Device;
        Assert.Matches(new Regex(@"^load https://app\.tickets\.example/\?id=velnovia&native=android&natbuild=1&natver=1\.0&dynamic=\d{1,6}$"), AppHost.StartLog[0]);
        Assert.Equal("page <= javascript: function invokeCSharpAction(data){jsBridge.invokeAction(data);}", AppHost.StartLog[1]);
        Assert.Contains("screen: TELSAVELHybridWebView", AppHost.StartLog);
    }

    [Fact]
    public void A2_Connectivity_swaps_the_web_view_and_the_no_connection_view()
    {
        Assert.Equal(new[] { "screen: NoConnectionView" }, AppHost.Run("network none"));
        Assert.Equal(new[] { "screen: TELSAVELHybridWebView" }, AppHost.Run("network internet"));
    }

    [Fact]
    public void A3_Back_moves_the_web_view_back_and_never_closes_the_page()
    {
        var log = AppHost.Run("link https://app.tickets.example/open?promo=1", "back", "back");
        // Only the first back press has web history to return to. The second is still consumed, so
        // the activity does not finish.
        Assert.Single(log, l => l.StartsWith("back to https://app.tickets.example/?id=velnovia"));
        Assert.False(AppHost.Device.Activity.IsFinishing);
    }

    [Fact]
    public void A4_Bridge_answers_inline_and_ignores_lines_without_a_type()
    {
        // Bad JSON and a message without "type" are ignored. The lowercase type is still answered.
        var log = AppHost.Run("{not json", """{"kind":"FIREBASE_GETTOKEN"}""", """{"type":"firebase_gettoken"}""");
        var answer = Assert.Single(AppHost.PageMessages(log));
        Assert.Equal("FIREBASE_GETTOKEN", answer["type"]!.ToString());
        Assert.False(string.IsNullOrEmpty(answer["token"]!.ToString()));
        // The answer is the only log line, so the ignored input logs nothing.
        Assert.Single(log);
    }
}
