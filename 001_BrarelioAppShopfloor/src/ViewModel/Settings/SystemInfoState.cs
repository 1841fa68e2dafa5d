/*
 * Three-level system info status; it is internal, so it is visible only within this assembly.
 */
namespace Brarelio.App.Shopfloor.ViewModel.Settings
{
    enum SystemInfoState
    {
        Ok, Warning, Bad
    }
}
