using System;

namespace Brarelio.Common.App.Themes.Abstractions.Common
{
    public class ThemeChangedEventArgs : EventArgs
    {
        public ThemeChangedEventArgs(Theme theme)
        {
            Theme = theme;
        }

        /// <summary>
        /// The theme that is applied now.
        /// </summary>
        public Theme Theme { get; }
    }
}
