/*
 * Code-behind for a Xamarin.Forms view whose layout comes from its XAML, compiled at build time.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.ItemTemplates {
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SingleGroupItemProductionTemplate : ContentView {
        
        public SingleGroupItemProductionTemplate() {
            // Builds the elements declared in the XAML; without this call the view renders empty.
            this.InitializeComponent();
        }
    }
}
