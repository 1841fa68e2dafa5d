/*
 * Code-behind for a compiled XAML content view, excluded from code coverage since it holds no
 * logic.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Brarelio.App.Shopfloor.Views.ItemTemplates {
	[ExcludeFromCodeCoverage]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SingleGroupItemNonProductionTemplate : global::Xamarin.Forms.ContentView {
		public SingleGroupItemNonProductionTemplate() {
			// Builds the elements declared in the XAML; the view adds no behaviour beyond them.
			InitializeComponent();
		}
	}
}
