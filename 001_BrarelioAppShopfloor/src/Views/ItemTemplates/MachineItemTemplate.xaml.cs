/*
 * Code-behind for a Xamarin.Forms view whose layout is declared in compiled XAML.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.ItemTemplates
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MachineItemTemplate : ContentView
    {
        public MachineItemTemplate()
        {
            // Builds the elements declared in the markup, which stay unset until this runs.
            InitializeComponent();
        }
    }
}
