/*
 * Entries of the flyout menu: settings, info, help and logout.
 */
namespace Brarelio.App.Shopfloor.FlyoutMenu
{
    public enum MenuPageMenuItem
    {
        Settings,
        Info,
        Help,
        Logout,
    }
}
