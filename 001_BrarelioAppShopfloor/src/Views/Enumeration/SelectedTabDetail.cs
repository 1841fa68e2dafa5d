/*
 * Detail tabs: machine, order and info.
 */
namespace Brarelio.App.Shopfloor.Views.Enumeration
{
    public enum SelectedTabDetail
    {
        Machine,
        Order,
        Info,
    }
}
