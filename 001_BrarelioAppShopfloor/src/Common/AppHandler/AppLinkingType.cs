/*
 * Names the apps that IAppHandler.LaunchApp can open: Shopfloor or Logbook.
 */
namespace Brarelio.App.Shopfloor.Common.AppHandler
{
    public enum AppLinkingType
    {
        Shopfloor,
        Logbook,
    }
}
