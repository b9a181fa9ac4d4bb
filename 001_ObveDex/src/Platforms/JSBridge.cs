namespace ObveDex.Platforms
{
    public class JSBridge : Java.Lang.Object
    {
        readonly WeakReference<TELSAVELWebViewHandler> hybridWebViewRenderer;

        /// <summary>
        /// Holds the handler weakly so this Java-side bridge never keeps it alive.
        /// </summary>
        internal JSBridge(TELSAVELWebViewHandler hybridRenderer) =>
            hybridWebViewRenderer = new WeakReference<TELSAVELWebViewHandler>(hybridRenderer);

        /// <summary>
        /// Page scripts call this as invokeAction; calls that arrive after the handler has been
        /// collected are dropped.
        /// </summary>
        [Android.Webkit.JavascriptInterface]
        [Java.Interop.Export("invokeAction")]
        public void InvokeAction(string data)
        {
            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out var renderer))
            {
                renderer.VirtualView.InvokeAction(data);
            }
        }
    }
}
