/*
 * Contract for device information and actions: screen sizes, platform name, opening a URI, UI
 * language, and app version and build.
 */
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.Common.Device
{
    public interface IDeviceWrapper
    {
        Size GetScaledDisplaySize();
        Size GetPixelScreenSize();
        string GetRuntimePlatform();
        void OpenUri(string url);
        string GetCurrentCulture();

        string GetCurrentAppVersion();

        string GetCurrentAppBuild();
    }
}
