// Stand-in for Xamarin.Essentials.Connectivity: the network state the Android connectivity
// manager reports (the device's network switch).
#if __ANDROID__
using Android.App;
using Android.Content;
using Android.Net;
#endif

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get
            {
#if __ANDROID__
                var manager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
                return manager.ActiveNetworkInfo?.IsConnected == true ? NetworkAccess.Internet : NetworkAccess.None;
#else
                throw new NotImplementedInReferenceAssemblyException();
#endif
            }
        }
    }
}
