/*
 * Exposes an invokeAction method to JavaScript in an Android WebView and passes each string it
 * receives to the handler's virtual view.
 */
namespace ObveDex.Platforms
{
    public class JSBridge : Java.Lang.Object
    {
        /// <summary>
        /// A weak reference, so the bridge does not keep the handler alive; calls that arrive after
        /// the handler is gone are dropped.
        /// </summary>
        readonly WeakReference<TELSAVELWebViewHandler> webViewHandler;

        internal JSBridge(TELSAVELWebViewHandler handler) =>
            webViewHandler = new WeakReference<TELSAVELWebViewHandler>(handler);

        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export("invokeAction")]
        public void InvokeAction(string data)
        {
            if (webViewHandler != null && webViewHandler.TryGetTarget(out var handler))
            {
                handler.VirtualView.InvokeAction(data);
            }
        }
    }
}
