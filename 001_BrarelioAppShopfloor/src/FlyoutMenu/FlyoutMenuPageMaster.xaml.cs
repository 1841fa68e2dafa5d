/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time and loaded on
 * construction.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.FlyoutMenu
{
	[ExcludeFromCodeCoverage]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FlyoutMenuPageMaster : ContentPage
	{
		public FlyoutMenuPageMaster()
		{
			// Builds the controls declared in the paired XAML; named elements are null until this
			// runs.
			InitializeComponent();
		}
	}
}
