/*
 * Shows one device's details in a Xamarin.Forms page backed by a MachineDetailPageViewModel. Both
 * constructors build the XAML, store the device wrapper, adjust the title bar height on iOS, then
 * create the view model and make it the binding context. They differ only in whether a
 * load-next-devices handler or a list of device ids reaches the view model; the other is passed as
 * null. Every time the page appears, the view model's refresh command runs.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Controls;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.App.Shopfloor.ViewModel.MachineDetailTab;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.App.Shopfloor.Resource;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.MachineDetailTab
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MachineDetailPage : ContentPage
    {
        private readonly MachineDetailPageViewModel _MachineDetailPageViewModel;
        private readonly IDeviceWrapper _DeviceWrapper;


        public MachineDetailPage(IBusinessService businessService,
                                 IDeviceWrapper deviceWrapper,
                                 IDialogService dialogService,
                                 IResourceManager resourceManager,
                                 ILoginManager loginManager,
                                 int indexOfDevice,
                                 ILoadNextDevicesHandler loadNextDevicesHandler
        )
        {
            InitializeComponent();

            this._DeviceWrapper = deviceWrapper;
            // InitSpecial reads both _DeviceWrapper and _GridTitleView, so it must follow the
            // field assignment and InitializeComponent, which creates the XAML elements.
            InitSpecial();
            _MachineDetailPageViewModel = new MachineDetailPageViewModel(businessService, deviceWrapper, dialogService, resourceManager, loginManager, indexOfDevice, loadNextDevicesHandler, null);
            BindingContext = _MachineDetailPageViewModel;
        }


        public MachineDetailPage(IBusinessService businessService,
                                 IDeviceWrapper deviceWrapper,
                                 IDialogService dialogService,
                                 IResourceManager resourceManager,
                                 ILoginManager loginManager,
                                 int indexOfDevice,
                                 List<string> deviceIds
        )
        {
            InitializeComponent();
            this._DeviceWrapper = deviceWrapper;
            InitSpecial();
            _MachineDetailPageViewModel = new MachineDetailPageViewModel(businessService, deviceWrapper, dialogService, resourceManager, loginManager, indexOfDevice, null, deviceIds);
            BindingContext = _MachineDetailPageViewModel;
        }

        private void InitSpecial()
        {
            // The platform is compared as the exact string "iOS"; on any other value the height
            // set in XAML stays.
            if (this._DeviceWrapper.GetRuntimePlatform() == "iOS")
            {
                _GridTitleView.HeightRequest = 45;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on each appearance, including returning to this page, so data is reloaded each
            // time rather than only at construction; null is passed as the command parameter.
            _MachineDetailPageViewModel.RefreshCommand.Execute(null);
        }

    }
}
