/*
 * Forwards device queries to Xamarin.Forms and Xamarin.Essentials statics: screen sizes, runtime
 * platform, URI launch, UI language as a two-letter code such as "en", and app version and build.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.Common.Device
{
    [ExcludeFromCodeCoverage]
    public class DeviceWrapper : IDeviceWrapper
    {
        /// <summary>
        /// Explicit implementation, so this method and GetRuntimePlatform can be reached only
        /// through an IDeviceWrapper reference.
        /// </summary>
        Size IDeviceWrapper.GetScaledDisplaySize()
        {
            return Xamarin.Forms.Device.Info.ScaledScreenSize;
        }

        public Size GetPixelScreenSize()
        {
            return Xamarin.Forms.Device.Info.PixelScreenSize;
        }

        string IDeviceWrapper.GetRuntimePlatform()
        {
            return Xamarin.Forms.Device.RuntimePlatform;
        }

        public void OpenUri(string url)
        {
            // Exceptions thrown while building the Uri, such as from a malformed string, are
            // dropped, so a bad url does nothing.
            try
            {
                Launcher.OpenAsync(new Uri(url));
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public string GetCurrentCulture()
        {
            return System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        public string GetCurrentAppVersion()
        {
            return VersionTracking.CurrentVersion;
        }

        public string GetCurrentAppBuild()
        {
            return VersionTracking.CurrentBuild;
        }
    }
}
