/*
 * Code-behind for a ContentView whose content comes from XAML compiled at build time; its
 * constructor only loads that markup.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brarelio.App.Shopfloor.Localization;
using Brarelio.App.Shopfloor.Controls;

namespace Brarelio.App.Shopfloor.Views.BottomNavigationBar
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomNavigationBarAndroid : ContentView
    {
        public BottomNavigationBarAndroid()
        {
            // Builds the view's children from the XAML, so named elements stay null until this
            // call returns.
            InitializeComponent();
        }
    }
}
