/*
 * Contract for checking internet access and announcing failures through an event carrying a
 * message.
 */
using System;

namespace Brarelio.App.Shopfloor.Common.Connectivity
{
    public interface IConnectivityService
    {
        event EventHandler<string> OnFailedInternet;

        void Configure(IConnectivityWrapper connectivityWrapper);
        bool IsInternet();
    }
}
