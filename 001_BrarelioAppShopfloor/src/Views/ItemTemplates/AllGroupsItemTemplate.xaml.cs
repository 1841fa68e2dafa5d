/*
 * A Xamarin.Forms view whose layout lives in its XAML, which is compiled at build time.
 */
using Microcharts.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.ItemTemplates
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllGroupsItemTemplate : ContentView
    {
        public AllGroupsItemTemplate()
        {
            // Builds the XAML-declared content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
