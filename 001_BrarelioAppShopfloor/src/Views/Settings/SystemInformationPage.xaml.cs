/*
 * Settings page that builds its view model from the four injected services, binds to it, and runs
 * the view model's refresh command when its appearing handler fires.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.Settings;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.Settings
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemInformationPage : ContentPage
    {
        private readonly SystemInformationPageViewModel _SystemInformationPageViewModel;

        public SystemInformationPage(
            IBusinessService businessService,
            IDialogService dialogService,
            IResourceManager resourceManager,
            ILoginManager loginManager)
        {
            InitializeComponent();

            // InitializeComponent must run first so the XAML-defined controls exist before the
            // binding context is set.
            BindingContext = new SystemInformationPageViewModel(
                businessService,
                dialogService,
                resourceManager,
                loginManager);

            // A typed reference is kept for the handler, and it keeps pointing at this view model
            // even if BindingContext is replaced later.
            _SystemInformationPageViewModel = (SystemInformationPageViewModel)BindingContext;
        }

        private void SystemInformationPage_OnAppearing(object sender, EventArgs e)
        {
            // Passes a null command parameter, so the refresh needs no input.
            _SystemInformationPageViewModel.RefreshCommand.Execute(null);
        }
    }
}
