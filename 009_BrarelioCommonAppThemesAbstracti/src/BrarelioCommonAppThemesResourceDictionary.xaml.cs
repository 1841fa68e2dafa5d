/*
 * Resource dictionary whose entries come from its compiled XAML counterpart.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.Common.App.Themes.Abstractions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BrarelioCommonAppThemesResourceDictionary : ResourceDictionary
	{
		public BrarelioCommonAppThemesResourceDictionary()
		{
			// Populates this dictionary with the resources declared in the XAML markup.
			InitializeComponent();
		}
	}
}
