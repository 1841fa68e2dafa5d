/*
 * Hosts one group's screen by building a SingleGroupViewModel from the injected services and group
 * id, then binding the page to it. When the page binds depends on the runtime platform: on UWP it
 * binds in the constructor, and elsewhere it binds once the content view's layout changes.
 * Refreshes go through the view model's RefreshCommand, both when the page appears and when a
 * swipe happens while the scroll view is at its top.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.ViewModel.SingleGroup;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.BusinessLogic.Service;

namespace Brarelio.App.Shopfloor.Views.SingleGroup
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SingleGroupPage
    {
        public SingleGroupPage(INavigationService navigationService,
                                 IBusinessService businessService,
                                 ISettingsService settingsService,
                                 IFavoriteSettingService favoriteSettingService,
                                 IDeviceWrapper deviceWrapper,
                                 IDialogService dialogService,
                                 IResourceManager resourceManager,
                                 ILoginManager loginManager,
                                 IThemeManager themeManager,
                                 string groupId)
        {
            InitializeComponent();

            // The view model is created once per page instance and kept for the page's lifetime,
            // so every later refresh reuses it along with its groupId.
            _SingleGroupViewModel = new SingleGroupViewModel(navigationService,
                                                                  businessService,
                                                                  settingsService,
                                                                  favoriteSettingService,
                                                                  deviceWrapper,
                                                                  dialogService,
                                                                  resourceManager,
                                                                  loginManager,
                                                                  themeManager,
                                                                  groupId);

            // Elsewhere the binding context stays unset here, so bindings resolve only after the
            // first layout change.
            if (_SingleGroupViewModel._DeviceWrapper.GetRuntimePlatform() == "UWP")
            {
                BindingContext = _SingleGroupViewModel;
            }
        }

        private readonly SingleGroupViewModel _SingleGroupViewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, not just the first, and passes null as the command
            // parameter.
            _SingleGroupViewModel.RefreshCommand.Execute(null);
        }

        private void SingleGroupContentView_OnLayoutChanged(object sender, EventArgs e)
        {
            // This is the mirror of the constructor check, so only one of the two paths assigns
            // the context on a given platform. Layout changes can fire repeatedly, and each one
            // reassigns the same instance.
            if (_SingleGroupViewModel._DeviceWrapper.GetRuntimePlatform() != "UWP")
            {
                BindingContext = _SingleGroupViewModel;
            }
        }

        private void OnSwipedToBottom(object sender, EventArgs e)
        {
            // Swipes made away from the top position are ignored. This path passes true, unlike
            // the null used by OnAppearing.
            if (_BrarelioScrollView.OnTopScrollPosition)
            {
                _SingleGroupViewModel.RefreshCommand.Execute(true);
            }
        }
    }
}
