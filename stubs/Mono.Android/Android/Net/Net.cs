// Stand-in for Android.Net.Uri, ConnectivityManager and NetworkInfo (Mono.Android): the active
// network is the phone's network switch.
using Android.Emulator;

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string _Text;

        Uri(string text)
        {
            _Text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => _Text;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>The connected network, or null without one.</summary>
        public NetworkInfo ActiveNetworkInfo => Phone.NetworkConnected ? new NetworkInfo() : null;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
    }
}
