/*
 * Checks internet access through an injected wrapper and, when access is missing, raises
 * OnFailedInternet with a fixed message before returning false.
 */
using System;

namespace Brarelio.App.Shopfloor.Common.Connectivity
{
    public class ConnectivityService : IConnectivityService
    {
        private IConnectivityWrapper _ConnectivityWrapper;

        public event EventHandler<string> OnFailedInternet;

        public void Configure(IConnectivityWrapper connectivityWrapper)
        {
            _ConnectivityWrapper = connectivityWrapper;
        }

        public bool IsInternet()
        {
            // Configure must run first; otherwise the wrapper field is null and this call throws.
            if (_ConnectivityWrapper.IsConnectedToInternet())
                return true;

            var exMessage = "No Internet connection is available!";

            OnFailedInternet?.Invoke(this, exMessage);

            return false;
        }
    }
}
