/*
 * Builds the Android WebView behind TELSAVELWebView and wires the page-to-.NET direction of the
 * bridge. The JSBridge object is registered as "jsBridge", and the page-start script defines
 * invokeCSharpAction as a wrapper over it.
 */
using Microsoft.Maui.Handlers;

namespace ObveDex.Platforms
{
    /// <summary>
    /// Android handler of TELSAVELWebView: an Android WebView with JavaScript on, JSBridge as its
    /// "jsBridge" interface and a page-start script that gives the page invokeCSharpAction.
    /// </summary>
    public class TELSAVELWebViewHandler : ViewHandler<TELSAVELWebView, Android.Webkit.WebView>
    {
        private const string JavascriptFunction = "function invokeCSharpAction(data){jsBridge.invokeAction(data);}";

        public static readonly PropertyMapper<TELSAVELWebView, TELSAVELWebViewHandler> TELSAVELWebViewMapper = new(ViewMapper)
        {
            [nameof(IWebView.Source)] = MapSource
        };

        public TELSAVELWebViewHandler() : base(TELSAVELWebViewMapper)
        {
        }

        protected override Android.Webkit.WebView CreatePlatformView()
        {
            var webView = new Android.Webkit.WebView(Platform.CurrentActivity);
            webView.Settings.JavaScriptEnabled = true;
            // The wrapper is given to the client as a javascript: URL holding the function text.
            webView.SetWebViewClient(new JavascriptWebViewClient($"javascript: {JavascriptFunction}"));
            webView.AddJavascriptInterface(new JSBridge(this), "jsBridge");
            return webView;
        }

        public static void MapSource(TELSAVELWebViewHandler handler, TELSAVELWebView view)
        {
            // Only URL sources with non-empty text are loaded; other source kinds and empty URLs
            // leave the view unchanged.
            if (view.Source is UrlWebViewSource source && !string.IsNullOrEmpty(source.Url))
            {
                handler.PlatformView.LoadUrl(source.Url);
            }
        }
    }
}
