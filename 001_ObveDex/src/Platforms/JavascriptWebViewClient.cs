/*
 * WebView client that runs one fixed script every time a page starts loading.
 */
using Android.Webkit;

namespace ObveDex.Platforms
{
    public class JavascriptWebViewClient : WebViewClient
    {
        string _javascript;

        public JavascriptWebViewClient(string javascript)
        {
            _javascript = javascript;
        }

        public override void OnPageStarted(Android.Webkit.WebView? view, string? url, Android.Graphics.Bitmap? favicon)
        {
            base.OnPageStarted(view, url, favicon);
            // Runs at the start of every page load, so the script is injected again after each
            // navigation.
            view.EvaluateJavascript(_javascript, null);
        }
    }
}
