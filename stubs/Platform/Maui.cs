// Stand-in for the Android-only side of MAUI: MauiApplication, MauiAppCompatActivity (and the
// AndroidX AppCompatActivity under it) and the Android application handler. As MAUI does on
// Android, the application builds the MauiApp, and the activity creates the window from the
// app's IApplication and the platform views of its content through the registered handlers.
using Android.App;
using Android.OS;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity { }
}

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application
    {
        public static MauiApplication Current { get; private set; } = null!;

        public IServiceProvider Services { get; private set; } = null!;

        public IApplication Application { get; private set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Current = this;
            base.OnCreate();
            EssentialsPlatform.Init();
            var mauiApp = CreateMauiApp();
            Services = mauiApp.Services;
            Application = Services.GetRequiredService<IApplication>();
            Application.Handler = new AndroidApplicationHandler(this);
        }

        /// <summary>Android's ApplicationHandler: Quit finishes the app's activities.</summary>
        class AndroidApplicationHandler : ElementHandler<IApplication, Android.App.Application>
        {
            readonly Android.App.Application _platform;

            public AndroidApplicationHandler(Android.App.Application platform)
                : base(ElementHandler.ElementMapper, new CommandMapper<IApplication, AndroidApplicationHandler>
                {
                    ["Terminate"] = (handler, app, args) => ApplicationModel.Platform.CurrentActivity?.FinishAffinity()
                })
                => _platform = platform;

            protected override Android.App.Application CreatePlatformElement() => _platform;
        }
    }

    public class MauiAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>The window MAUI created for this activity.</summary>
        public IWindow? Window { get; private set; }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ApplicationModel.Platform.CurrentActivity = this;
            var services = MauiApplication.Current.Services;
            Window = MauiApplication.Current.Application.CreateWindow(null);
            var context = new MauiContext(services);
            var handlers = services.GetRequiredService<IMauiHandlersFactory>();
            // MAUI's own handlers have no platform view on plain net10.0; the app's do.
            var mauiAssemblies = new[] { typeof(IView).Assembly, typeof(Microsoft.Maui.Controls.View).Assembly };
            foreach (var view in ((IVisualTreeElement)Window).GetVisualTreeDescendants().OfType<IView>())
            {
                var handlerType = handlers.GetHandlerType(view.GetType());
                if (handlerType != null && !mauiAssemblies.Contains(handlerType.Assembly))
                    view.ToPlatform(context);
            }
        }

        /// <summary>Host: the back button; the page may consume it, else the activity finishes.</summary>
        public void OnBackPressed()
        {
            if (Window?.BackButtonClicked() != true)
                Finish();
        }
    }
}
