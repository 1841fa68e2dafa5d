namespace Brarelio.Common.App.Themes.Abstractions.Environment
{
    public interface IEnvironment
    {
        /// <summary>
        /// True when the operating system is set to dark mode.
        /// </summary>
        bool IsDarkModeEnabled();
    }
}
