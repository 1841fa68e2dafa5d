using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Brarelio.Common.App.Themes.Abstractions.Common
{
    public interface IThemeManager
    {
        Theme Theme { get; }

        /// <summary>
        /// Raised after the dictionaries of the new theme are in place, so handlers read the new
        /// colours.
        /// </summary>
        event EventHandler<ThemeChangedEventArgs> ThemeChanged;

        /// <summary>
        /// Puts dictionariesToAdd into the application's merged dictionaries in place of the ones
        /// of the same types as dictionariesToReplace.
        /// </summary>
        void AddOrUpdateResourceDictionary(Theme theme, List<ResourceDictionary> dictionariesToAdd, List<ResourceDictionary> dictionariesToReplace);
    }
}
