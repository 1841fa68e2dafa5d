/*
 * Abstracts the connectivity check so ConnectivityService can be given another implementation.
 */
namespace Brarelio.App.Shopfloor.Common.Connectivity
{
    public interface IConnectivityWrapper
    {
        bool IsConnectedToInternet();
    }
}
