/*
 * Refresh modes: forced restart, continued loading, or pull-down.
 */
namespace Brarelio.App.Shopfloor.ViewModel.Base
{
    public enum RefreshType
    {
        ForceRestart,
        ContinueLoading,
        Pulldown,
    }
}
