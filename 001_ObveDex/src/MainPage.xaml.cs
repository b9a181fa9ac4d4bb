/*
 * Hosts the shared web view and switches between it and a no-connection panel based on network
 * access, which is checked at startup, on each connectivity change and on Retry. The constructor
 * hands the XAML web view to the singleton holder, and all later web-view work goes through that
 * holder. Test buttons inject fixed cross-communication commands as if the web page had sent them.
 */
using System.Runtime;
namespace ObveDex
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Creates the page, wires the connectivity handler and hands the web view to the shared
        /// singleton. Setting TELSAVELView there loads the start URL and pushes any stored tokens.
        /// </summary>
        public MainPage()
        {
            try
            {
                // A failure to subscribe is swallowed, so the page still builds, but it will then
                // only react to network changes through Retry.
                Connectivity.Current.ConnectivityChanged += OnConnectivityChanged;
            }
            catch { }
            InitializeComponent();
            TELSAVELHybridWebView.BindingContext = this;
            // This must come after InitializeComponent, because TELSAVELHybridWebView is null until the
            // XAML is loaded.
            CrossPlatformWebview.Instance.TELSAVELView = TELSAVELHybridWebView;
            InitPage();
        }

        private void OnConnectivityChanged(object? sender, ConnectivityChangedEventArgs args)
        {
            InitPage();
        }

        private void InitPage()
        {
            Microsoft.Maui.Networking.NetworkAccess accessType;
            try
            {
                accessType = Connectivity.Current.NetworkAccess;
                // The visibility change is queued on the application dispatcher because the
                // connectivity event is not guaranteed to arrive on the UI thread.
                Application.Current.Dispatcher.Dispatch(() =>
                {
                    ToggleInetConnection(accessType);
                });
            }
            catch { }
        }

        private void ToggleInetConnection(Microsoft.Maui.Networking.NetworkAccess accessType)
        {
            try
            {
                // Only Internet and ConstrainedInternet show the web view. Every other value,
                // including Local and Unknown, shows the no-connection panel.
                if (accessType == Microsoft.Maui.Networking.NetworkAccess.Internet || accessType == Microsoft.Maui.Networking.NetworkAccess.ConstrainedInternet)
                {
                    NoConnectionView.IsVisible = false;
                    TELSAVELHybridWebView.IsVisible = true;
                }
                else
                {
                    TELSAVELHybridWebView.IsVisible = false;
                    NoConnectionView.IsVisible = true;
                }
            }
            catch { }
        }

        private void VibrationTest_Clicked(object sender, EventArgs e)
        {
            var webview = CrossPlatformWebview.Instance.TELSAVELView;
            if (webview == null) { return; }
            // Feeds a fixed JSON command into CrossComm as if the page had sent it. The other test
            // handlers follow the same pattern and return early while no view exists.
            CrossComm.CrossCommCommandReceived(webview, "{ \"type\": \"VIBRATION_START\"}");
        }

        private void HapticsTest_Clicked(object sender, EventArgs e)
        {
            var webview = CrossPlatformWebview.Instance.TELSAVELView;
            if (webview == null) { return; }
            CrossComm.CrossCommCommandReceived(webview, "{ \"type\": \"HAPTIC_START\", \"isLong\": false}");
        }

        private void NFCStartTest_Clicked(object sender, EventArgs e)
        {
            var webview = CrossPlatformWebview.Instance.TELSAVELView;
            if (webview == null) { return; }
            CrossComm.CrossCommCommandReceived(webview, "{ \"type\": \"NFC_START\"}");
        }

        private void NFCStopTest_Clicked(object sender, EventArgs e)
        {
            var webview = CrossPlatformWebview.Instance.TELSAVELView;
            if (webview == null) { return; }
            CrossComm.CrossCommCommandReceived(webview, "{ \"type\": \"NFC_STOP\"}");
        }

        private async void CalendarEventTest_Clicked(object sender, EventArgs e)
        {
            // Sample event starting one hour from now, with a length value of 60 * 60 = 3600.
            LanlaNex.AppShellCrossComm.Calendar.Event evt = new LanlaNex.AppShellCrossComm.Calendar.Event
                (1, "Jurassic Park", "Movie showing", "Sample Cinema 100 Main St, Springfield, 00000, USA", LanlaNex.DateTimeUtil.ToUnix(DateTime.Now.AddHours(1)), 60 * 60, "UTC/GMT -5:00", false);

            MainActivity.AddCalendarEvent(Platform.CurrentActivity, evt);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true tells MAUI the press was handled, so the page never falls back to the
            // default back behaviour and navigation stays inside the web view.
            CrossPlatformWebview.Instance.BackButtonPressed();
            return true;
        }

        private void Retry_Clicked(object sender, EventArgs e)
        {
            // Reruns the same network check as startup. The web view is not reloaded here.
            InitPage();
        }
    }
}
