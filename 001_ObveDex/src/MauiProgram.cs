using Plugin.NFC;
using Microsoft.Maui.LifecycleEvents;
using ObveDex.Platforms;

namespace ObveDex;

public static class MauiProgram
{
	/// <summary>
	/// Builds the MAUI app and registers fonts, version tracking and the custom web view handler.
	/// </summary>
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder
			.UseMauiApp<App>()
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
			})
			.ConfigureLifecycleEvents(events =>
			{
            }).ConfigureEssentials(essentials =>
            {
                // getUrlString reads VersionTracking, so this must be enabled or those reads fail.
                essentials.UseVersionTracking();
            }).ConfigureMauiHandlers(handlers =>
            {
                // Without this mapping, TELSAVELWebView in MainPage.xaml has no native handler and
                // would not render as the custom view.
                handlers.AddHandler(typeof(TELSAVELWebView), typeof(TELSAVELWebViewHandler));
            });
        return builder.Build();
	}
}
