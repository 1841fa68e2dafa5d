/*
 * Reports internet access from Xamarin.Essentials, returning true only when NetworkAccess is
 * Internet; Local, ConstrainedInternet, None and Unknown all give false.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Essentials;

namespace Brarelio.App.Shopfloor.Common.Connectivity
{
    [ExcludeFromCodeCoverage]
    public class ConnectivityWrapper : IConnectivityWrapper
    {
        public bool IsConnectedToInternet()
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                return true;
            }
            return false;
        }
    }
}
