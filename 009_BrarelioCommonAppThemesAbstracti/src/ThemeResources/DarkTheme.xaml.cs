using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.Common.App.Themes.Abstractions.ThemeResources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DarkTheme : ResourceDictionary
    {
        /// <summary>
        /// Loads the dark colours. Its keys mirror LightTheme, so either dictionary serves the same
        /// lookups.
        /// </summary>
        public DarkTheme()
        {
            InitializeComponent();
        }
    }
}
