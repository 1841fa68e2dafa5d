using System.Diagnostics.CodeAnalysis;

using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.ViewModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views
{
    /// <summary>
    ///   The info page.
    /// </summary>
    /// 
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPage : ContentPage
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref="InfoPage" /> class.
        /// </summary>
        /// 
        /// <param name="navigationService">
        ///   The navigation service.
        /// </param>
        /// <param name="deviceWrapper">
        ///   The device wrapper service.
        /// </param>
        /// 
        public InfoPage(INavigationService navigationService, IDeviceWrapper deviceWrapper)
        {
            // Builds the element tree declared in InfoPage.xaml, compiled ahead of time because of
            // XamlCompilation.
            this.InitializeComponent();

            // The XAML bindings AppVersion, BuildVersion, PrivacyCommand, TermsOfUseCommand and
            // ThirdPartiesCommand resolve against this view model, which every element on the page
            // inherits.
            this.BindingContext = new InfoPageViewModel(navigationService, deviceWrapper);
        }
    }
}
