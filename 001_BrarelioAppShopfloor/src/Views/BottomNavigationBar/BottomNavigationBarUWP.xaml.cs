/*
 * Xamarin.Forms content view whose layout comes from its XAML markup, compiled at build time.
 */
namespace Brarelio.App.Shopfloor.Views.BottomNavigationBar
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class BottomNavigationBarUWP : Xamarin.Forms.ContentView
    {
        public BottomNavigationBarUWP()
        {
            // Creates the children declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
