namespace ObveDex
{
    /// <summary>
    /// The MAUI application: its one window shows MainPage.
    /// </summary>
    public class App : Application
    {
        protected override Window CreateWindow(IActivationState? activationState)
        {
            return new Window(new MainPage());
        }
    }
}
