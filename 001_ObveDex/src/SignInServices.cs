using Microsoft.Maui.Authentication;

namespace ObveDex
{
    /// <summary>
    /// Sign in with Apple through the browser, as Android has no native Apple sign-in.
    /// </summary>
    public class SignInServices
    {
        private static readonly Uri AppleSignInUrl = new("https://app.tickets.example/auth/apple");
        private static readonly Uri CallbackUrl = new("obvedex://signin");

        public static SignInServices Instance { get; } = new();

        /// <summary>
        /// A cancelled sign-in sends nothing to the page.
        /// </summary>
        public async void SignInWithApple()
        {
            try
            {
                var result = await WebAuthenticator.Default.AuthenticateAsync(AppleSignInUrl, CallbackUrl);
                if (!string.IsNullOrWhiteSpace(result.IdToken))
                {
                    CrossPlatformWebview.Instance.AppleIDToken = result.IdToken;
                }
            }
            catch (TaskCanceledException)
            {
            }
        }
    }
}
