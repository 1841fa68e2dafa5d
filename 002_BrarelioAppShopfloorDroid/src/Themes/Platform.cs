using Android.App;
using Android.Content.Res;
using Brarelio.Common.App.Themes.Abstractions.Environment;

namespace Brarelio.Common.App.Themes.Android
{
    /// <summary>
    /// The Android side of the themes library.
    /// </summary>
    public static class Platform
    {
        /// <summary>
        /// Registers the Android implementations of the themes library's services.
        /// </summary>
        public static void Init()
        {
            Xamarin.Forms.DependencyService.Register<IEnvironment, EnvironmentAndroid>();
        }
    }

    /// <summary>
    /// Reads the system's night mode.
    /// </summary>
    public class EnvironmentAndroid : IEnvironment
    {
        public bool IsDarkModeEnabled()
        {
            return (Application.Context.Resources.Configuration.UiMode & UiMode.NightMask) == UiMode.NightYes;
        }
    }
}
