/*
 * Bottom tabs carried by the CurrentTabChanged event of NavigationService: favorites, all groups,
 * all machines.
 */
namespace Brarelio.App.Shopfloor.Views.Enumeration
{
    public enum SelectedTabItem
    {
        Favorites,
        AllGroups,
        AllMachines,
    }
}
