using System;
using System.Diagnostics.CodeAnalysis;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.App.Shopfloor.ViewModel.FilteredMachines;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.FilteredMachines
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilteredMachinePage
    {
        /// <summary>
        /// The one view model for the page, built in the constructor and used as its
        /// BindingContext; the layout, appearing and swipe handlers all run its RefreshCommand.
        /// </summary>
        private readonly FilteredMachineViewModel _FilteredMachineViewModel;
        /// <summary>
        /// Kept so OnAppearing can read and reset the "KEY_SORT_SETTINGS_CHANGED" preference each
        /// time the page shows.
        /// </summary>
        private readonly Brarelio.Common.App.Login.Settings.ISettingsService _SettingsService;

        public FilteredMachinePage(
            Common.Navigation.INavigationService navigationService,
            BusinessLogic.Service.IBusinessService businessService,
            Brarelio.Common.App.Login.Settings.ISettingsService settingsService,
            Common.Settings.IFavoriteSettingService favoriteSettingService,
            Common.Device.IDeviceWrapper deviceWrapper,
            Brarelio.Common.App.Login.Dialog.IDialogService dialogService,
            Resource.IResourceManager resourceManager,
            Brarelio.Common.App.Login.Common.ILoginManager loginManager,
            IThemeManager themeManager,
            string groupName,
            string groupId,
            string? productionStateId = null,
            string? filterText = null)
        {
            // Runs before the view model is created and bound, so the XAML elements, including
            // _BrarelioCollectionView, exist first.
            InitializeComponent();

            _SettingsService = settingsService;

            // Every service and the group and filter values go to the view model unchanged;
            // productionStateId and filterText stay null when the caller leaves them out.
            _FilteredMachineViewModel = new FilteredMachineViewModel(
                navigationService,
                businessService,
                settingsService,
                favoriteSettingService,
                deviceWrapper,
                dialogService,
                resourceManager,
                loginManager,
                themeManager,
                groupName,
                groupId,
                productionStateId,
                filterText);

            BindingContext = _FilteredMachineViewModel;
        }

        private void FilteredMachinePage_OnLayoutChanged(object? sender, EventArgs e)
        {
            // On any platform other than "UWP", the same view model instance is set as
            // BindingContext again.
            if (_FilteredMachineViewModel._DeviceWrapper.GetRuntimePlatform() != "UWP")
            {
                BindingContext = _FilteredMachineViewModel;
            }

            // Runs on every layout change, whatever the platform.
            _FilteredMachineViewModel.RefreshCommand.Execute(RefreshType.ForceRestart);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reads false when the preference was never saved; when it is true, it is cleared
            // before the refresh, so the next appearing refreshes only if the flag has been set
            // again.
            if (_SettingsService.GetPreference<bool>("KEY_SORT_SETTINGS_CHANGED", false))
            {
                _SettingsService.SavePreference<bool>("KEY_SORT_SETTINGS_CHANGED", false, true);
                _FilteredMachineViewModel.RefreshCommand.Execute(RefreshType.ForceRestart);
            }
        }

        private void OnSwipedToBottom(object? sender, EventArgs e)
        {
            // A swipe refreshes only when the collection view reports it is scrolled to the top;
            // swipes at any other position do nothing.
            if (_BrarelioCollectionView.OnTopScrollPosition)
            {
                _FilteredMachineViewModel.RefreshCommand.Execute(RefreshType.ForceRestart);
            }
        }
    }
}
