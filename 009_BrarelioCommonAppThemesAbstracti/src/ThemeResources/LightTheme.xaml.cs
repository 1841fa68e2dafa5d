using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.Common.App.Themes.Abstractions.ThemeResources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightTheme : ResourceDictionary
    {
        /// <summary>
        /// Loads the light colours. Its keys mirror DarkTheme, so either dictionary serves the same
        /// lookups.
        /// </summary>
        public LightTheme()
        {
            InitializeComponent();
        }
    }
}
