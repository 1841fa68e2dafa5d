/*
 * Code-behind for a XAML content view whose markup is compiled ahead of time.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Brarelio.App.Shopfloor.Views.ItemTemplates {
	[ExcludeFromCodeCoverage]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NoDataTemplate : global::Xamarin.Forms.ContentView {
		public NoDataTemplate() {
			// Loads the generated markup; skipping this call leaves the view with no child
			// elements.
			InitializeComponent();
		}
	}
}
