using System;
using System.Collections.Generic;
using System.Linq;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Brarelio.Common.App.Themes.Abstractions.ThemeResources;
using Xamarin.Forms;

namespace Brarelio.Common.App.Themes.Abstractions
{
    public class ThemeManager : IThemeManager
    {
        public Theme Theme { get; private set; }

        public event EventHandler<ThemeChangedEventArgs> ThemeChanged;

        public void AddOrUpdateResourceDictionary(Theme theme, List<ResourceDictionary> dictionariesToAdd, List<ResourceDictionary> dictionariesToReplace)
        {
            var mergedDictionaries = Application.Current.Resources.MergedDictionaries;
            // The callers pass new instances, so the dictionaries to take out are found by type.
            // Earlier copies of the ones to add go too, so applying a theme twice adds it once.
            var types = dictionariesToReplace.Concat(dictionariesToAdd).Select(d => d.GetType()).ToList();
            foreach (var dictionary in mergedDictionaries.Where(d => types.Contains(d.GetType())).ToList())
            {
                mergedDictionaries.Remove(dictionary);
            }

            // Added last, so their keys win over the default theme inside the base dictionary.
            foreach (var dictionary in dictionariesToAdd)
            {
                mergedDictionaries.Add(dictionary);
            }

            Theme = theme;
            ThemeChanged?.Invoke(this, new ThemeChangedEventArgs(theme));
        }

        public static void ChangeTheme(Themes theme)
        {
            var mergedDictionaries = Application.Current.Resources.MergedDictionaries;
            // If the application has no merged dictionaries, the call does nothing and the current
            // theme stays.
            if (mergedDictionaries != null)
            {
                // we gotta get the inner MergeDictionaries
                var themeSlot = mergedDictionaries
                    .OfType<BrarelioCommonAppThemesResourceDictionary>()
                    .ElementAt(0)
                    .MergedDictionaries
                    .ElementAt(0);
                // Clear empties only the slot's own keys, not a theme merged into it earlier; the
                // theme added below is merged last, so its keys are the ones resolved.
                themeSlot.Clear();

                switch (theme)
                {
                    case Themes.Light:
                        themeSlot.Add(new LightTheme());
                        break;
                    case Themes.Dark:
                        themeSlot.Add(new DarkTheme());
                        break;
                    // Any value outside Light and Dark, such as a cast integer, falls back to the
                    // light theme.
                    default:
                        themeSlot.Add(new LightTheme());
                        break;
                }
            }
        }

        public enum Themes
        {
            Light,
            Dark
        }
    }
}
