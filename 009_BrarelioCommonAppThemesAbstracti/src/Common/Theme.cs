/*
 * The two themes a theme manager can apply: Light and Dark.
 */
namespace Brarelio.Common.App.Themes.Abstractions.Common
{
    public enum Theme
    {
        Light,
        Dark
    }
}
