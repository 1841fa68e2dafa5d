using System.Linq;
using Brarelio.Common.App.Themes.Abstractions.ThemeResources;
using Xamarin.Forms;

namespace Brarelio.Common.App.Themes.Abstractions
{
    public class ThemeManager
    {
        public static void ChangeTheme(Themes theme)
        {
            var mergedDictionaries = Application.Current.Resources.MergedDictionaries;
            // If the application has no merged dictionaries, the call does nothing and the current
            // theme stays.
            if (mergedDictionaries != null)
            {
                // we gotta get the inner MergeDictionaries
                var innerMergedDictionaries = mergedDictionaries
                    .OfType<BrarelioCommonAppThemesResourceDictionary>()
                    .ElementAt(0)
                    .MergedDictionaries
                    .ElementAt(0);
                // Clearing first keeps exactly one theme dictionary in the slot, so the newly
                // added theme's keys are the only ones resolved and no stale colours from the
                // previous theme remain.
                innerMergedDictionaries.Clear();

                switch (theme)
                {
                    case Themes.Light:
                        innerMergedDictionaries.Add(new LightTheme());
                        break;
                    case Themes.Dark:
                        innerMergedDictionaries.Add(new DarkTheme());
                        break;
                    // Any value outside Light and Dark, such as a cast integer, falls back to the
                    // light theme.
                    default:
                        innerMergedDictionaries.Add(new LightTheme());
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
