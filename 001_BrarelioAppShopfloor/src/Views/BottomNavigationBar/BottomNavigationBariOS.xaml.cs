/*
 * Code-behind for a XAML-defined content view, excluded from coverage, whose markup is compiled
 * ahead of time.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.BottomNavigationBar
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomNavigationBariOS : ContentView
    {
        public BottomNavigationBariOS()
        {
            // Builds the child elements declared in the XAML; without this call the view stays
            // empty.
            InitializeComponent();
        }
    }
}
