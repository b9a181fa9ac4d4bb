namespace ObveDex
{
    /// <summary>
    /// The Android application class; it builds the MAUI app.
    /// </summary>
    public class MainApplication : MauiApplication
    {
        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
