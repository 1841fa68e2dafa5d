/*
 * Code-behind for a resource dictionary compiled from XAML; the constructor loads its declared
 * entries.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.ThemeResources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightThemeApp : ResourceDictionary
    {
        public LightThemeApp()
        {
            InitializeComponent();
        }
    }
}
