using System;
using System.Linq;
using System.Runtime.CompilerServices;

using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Views.Enumeration;
using Brarelio.App.Shopfloor.ViewModel.MainTab;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.MainTab
{
    /// <summary>
    /// Behind logic of Main Tabbed Page view
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabbedPage
    {
        /// <summary>
        /// Navigation Service
        /// </summary>
        private readonly INavigationService _NavigationService;

        /// <summary>
        /// Setting service
        /// </summary>
        private readonly ISettingsService _SettingsService;

        /// <summary>
        /// View model of main tabbed page
        /// </summary>
        private MainTabbedPageViewModel _MainTabbedPageViewModel;

        /// <summary>
        /// Indicates first load
        /// </summary>
        private bool _FirstLoad = true;

        /// <summary>
        /// Constructor for View Model Binding.
        /// </summary>
        public MainTabbedPage(INavigationService navigationService,
                              BusinessLogic.Service.IBusinessService businessService,
                              ISettingsService settingsService,
                              IFavoriteSettingService favoriteSettingService,
                              IDeviceWrapper deviceWrapper,
                              IDialogService dialogService,
                              Resource.IResourceManager resourceManager,
                              ILoginManager loginManager,
                              IThemeManager themeManager)
        {
            // The toolbar items come from the XAML, so they exist only after this call; the
            // removal loop below depends on that, and it copies the filtered items with ToList
            // because removing from ToolbarItems while enumerating it would throw.
            this.InitializeComponent();

            // Setting Navigation Service
            _NavigationService = navigationService;

            // Setting settings service
            _SettingsService = settingsService;

            // UWP: to hide disabled items of toolbar. UWP not allowed to set IsEnabled to false
            foreach (var item in ToolbarItems.Where(x => !x.IsEnabled).ToList())
                ToolbarItems.Remove(item);

            // Initializing view model
            _MainTabbedPageViewModel = new MainTabbedPageViewModel(navigationService,
                                                                   businessService,
                                                                   settingsService,
                                                                   favoriteSettingService,
                                                                   deviceWrapper,
                                                                   dialogService,
                                                                   resourceManager,
                                                                   loginManager,
                                                                   themeManager);

            // Assigning view model to page
            BindingContext = _MainTabbedPageViewModel;
        }

        /// <summary>
        /// Invoked when appear.
        /// </summary>
        protected override void OnAppearing()
        {
            // This runs every time the page becomes visible, including on return from other pages,
            // so the checks below are repeated on each appearance.
            base.OnAppearing();

            // The bottom bar is switched to AllGroups only on the first appearance; later
            // appearances keep whatever tab the user left selected. The sort flag is cleared only
            // when the first current tab is AllMachines, so a sort change made while another tab
            // is shown stays pending until an appearance with AllMachines triggers the refresh.
            if (_FirstLoad)
            {
                // First time load
                _NavigationService.BottomControlDetailPageChanged(SelectedTabItem.AllGroups);

                // Set first load to false
                _FirstLoad = false;
            }

            // Refresh if sort settings changed and tab is all machine
            if (_MainTabbedPageViewModel.CurrentTab.FirstOrDefault() == SelectedTabItem.AllMachines && _SettingsService.GetPreference<bool>("KEY_SORT_SETTINGS_CHANGED", false))
            {
                // Resetting sort settings changed flag
                _SettingsService.SavePreference<bool>("KEY_SORT_SETTINGS_CHANGED", false, true);

                // Refreshing view
                _MainTabbedPageViewModel.Refresh();
            }
        }
    }
}
