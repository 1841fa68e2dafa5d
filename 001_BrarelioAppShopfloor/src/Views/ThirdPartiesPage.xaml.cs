/*
 * Code-behind for a Xamarin.Forms content page whose XAML is compiled ahead of time and excluded
 * from coverage.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThirdPartiesPage : ContentPage
    {
        public ThirdPartiesPage()
        {
            // Loads the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
