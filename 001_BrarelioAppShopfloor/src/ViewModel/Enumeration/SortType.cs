/*
 * Sort orders: by name, production state, or OEE.
 */
namespace Brarelio.App.Shopfloor.ViewModel.Enumeration
{
    public enum SortType
    {
        Alphabetically,

        ProductionState,

        OEE
    }
}
