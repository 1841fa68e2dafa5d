/*
 * Hosts the three main tabs (favorites, all groups, all machines) and creates one child view model
 * for each, all sharing the same services. Tab changes arrive through the navigation service's
 * CurrentTabChanged event. Each change sets CurrentTab to a one-element sequence, which sets the
 * visibility of the search bar and sort icon, and then refreshes only that tab's list. The toolbar
 * commands refresh the current tab, open the sort page, or open a filtered machine page for the
 * entered search text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Localization;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.App.Shopfloor.Views.Enumeration;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Themes.Abstractions.Common;
using SimpleDelegateCommand = Brarelio.App.Shopfloor.Common.SimpleDelegateCommand;

namespace Brarelio.App.Shopfloor.ViewModel.MainTab
{
    public sealed class MainTabbedPageViewModel : ModelBase
    {
        private readonly INavigationService _NavigationService;
        private readonly IBusinessService _BusinessService;
        private readonly ISettingsService _SettingsService;
        private readonly IFavoriteSettingService _FavoriteSettingService;
        private readonly IDeviceWrapper _DeviceWrapper;
        private readonly IDialogService _DialogService;
        private readonly IResourceManager _ResourceManager;
        private readonly ILoginManager _LoginManager;
        private readonly IThemeManager _ThemeManager;

        /// <summary>
        /// Holds at most one tab value; it stays null until the first tab change.
        /// </summary>
        private IEnumerable<SelectedTabItem> _CurrentTab;
        private FavoriteViewModel _FavoriteViewModel;
        private AllGroupViewModel _AllGroupViewModel;
        private AllMachineViewModel _AllMachineViewModel;
        private bool _IsSearchBarVisible;
        private string _SearchText = string.Empty;
        /// <summary>
        /// Source sequence that the tab handler filters to build each new CurrentTab.
        /// </summary>
        private readonly IEnumerable<SelectedTabItem> _TappedPages = new List<SelectedTabItem>{ SelectedTabItem.Favorites, SelectedTabItem.AllGroups, SelectedTabItem.AllMachines};
        /// <summary>
        /// Starts true until the first tab change sets it.
        /// </summary>
        private bool _IsSortIconVisible = true;
        /// <summary>
        /// Subscribes to tab changes while its page is the shown main page; the three child view
        /// models share these same services.
        /// </summary>
        public MainTabbedPageViewModel(INavigationService navigationService, IBusinessService businessService,
            ISettingsService settingsService, IFavoriteSettingService favoriteSettingService,
            IDeviceWrapper deviceWrapper, IDialogService dialogService,
            IResourceManager resourceManager, ILoginManager loginManager, IThemeManager themeManager)
        {
            _NavigationService = navigationService;
            _BusinessService = businessService;
            _SettingsService = settingsService;
            _FavoriteSettingService = favoriteSettingService;
            _DeviceWrapper = deviceWrapper;
            _DialogService = dialogService;
            _ResourceManager = resourceManager;
            _LoginManager = loginManager;
            _ThemeManager = themeManager;

            // Subscribed for the lifetime of this object; the handler itself unsubscribes once
            // this is no longer the shown page's binding context.
            _NavigationService.CurrentTabChanged += NavigationService_CurrentTabChanged;

            RefreshUwpToolBarItemCommand = new SimpleDelegateCommand(RefreshUwpToolBarItemClicked);
            SearchCompletedCommand = new SimpleDelegateCommand(SearchCompleted);
            SortToolBarItemCommand = new SimpleDelegateCommand(SortToolBarItemClicked);
            
            FavoriteViewModel = new FavoriteViewModel(navigationService, businessService, settingsService,
                favoriteSettingService, deviceWrapper, dialogService, resourceManager, loginManager, themeManager);
            AllGroupViewModel = new AllGroupViewModel(navigationService, businessService, settingsService,
                favoriteSettingService, deviceWrapper, dialogService, resourceManager, loginManager, themeManager);
            AllMachineViewModel = new AllMachineViewModel(navigationService, businessService, settingsService,
                favoriteSettingService, deviceWrapper, dialogService, resourceManager, loginManager, themeManager);

        }

        public ICommand RefreshUwpToolBarItemCommand { get; }
        public ICommand SearchCompletedCommand { get; }
        public ICommand SortToolBarItemCommand { get; }

        public IEnumerable<SelectedTabItem> CurrentTab
        {
            get => _CurrentTab;
            set
            {
                // This compares references, and the handler builds a new list each time, so every
                // tab change, even to the same tab, passes this check and re-applies the flags.
                if (Equals(value, _CurrentTab))
                {
                    return;
                }

                _CurrentTab = value;

                // Only the first element decides: the search bar shows on all three known tabs,
                // the sort icon only on AllMachines, and any other value hides both.
                switch (_CurrentTab.FirstOrDefault())
                {
                    case SelectedTabItem.Favorites:
                        IsSearchBarVisible = true;
                        IsSortIconVisible = false;
                        break;
                    case SelectedTabItem.AllGroups:
                        IsSearchBarVisible = true;
                        IsSortIconVisible = false;
                        break;
                    case SelectedTabItem.AllMachines:
                        IsSearchBarVisible = true;
                        IsSortIconVisible = true;
                        break;
                    default:
                        IsSearchBarVisible = false;
                        IsSortIconVisible = false;
                        break;
                }
                // Raised after the visibility flags have been updated.
                OnPropertyChanged(nameof(CurrentTab));
            }
        }

        public FavoriteViewModel FavoriteViewModel
        {
            get => _FavoriteViewModel;
            set
            {
                if (Equals(value, _FavoriteViewModel))
                {
                    return;
                }

                _FavoriteViewModel = value;

                OnPropertyChanged(nameof(FavoriteViewModel));
            }
        }

        public AllGroupViewModel AllGroupViewModel
        {
            get => _AllGroupViewModel;
            set
            {
                if (Equals(value, _AllGroupViewModel))
                {
                    return;
                }

                _AllGroupViewModel = value;

                OnPropertyChanged(nameof(AllGroupViewModel));
            }
        }

        public AllMachineViewModel AllMachineViewModel
        {
            get => _AllMachineViewModel;
            set
            {
                if (Equals(value, _AllMachineViewModel))
                {
                    return;
                }

                _AllMachineViewModel = value;

                OnPropertyChanged(nameof(AllMachineViewModel));
            }
        }
        
        public string SearchText
        {
            get => _SearchText;
            set
            {
                // For strings, Equals compares content, so re-entering the same text raises
                // nothing.
                if (Equals(value, _SearchText))
                {
                    return;
                }

                _SearchText = value;

                OnPropertyChanged(nameof(SearchText));
            }
        }

        public bool IsSearchBarVisible
        {
            get => _IsSearchBarVisible;
            set
            {
                if (Equals(value, _IsSearchBarVisible))
                {
                    return;
                }

                _IsSearchBarVisible = value;

                OnPropertyChanged(nameof(IsSearchBarVisible));
            }
        }

        public bool IsSortIconVisible
        {
            get => _IsSortIconVisible;
            set
            {
                if (Equals(value, _IsSortIconVisible))
                {
	                return;
                }
	            		            
                _IsSortIconVisible = value;

                OnPropertyChanged(nameof(IsSortIconVisible));
            }
        }

        /// <summary>
        /// Picks the child view model for the current tab and runs its RefreshCommand.
        /// </summary>
        public void Refresh()
        {
            // Before the first tab change CurrentTab is null, and the all-groups list, the first
            // tab shown, is reloaded.
            if (CurrentTab?.FirstOrDefault() == SelectedTabItem.Favorites)
            {
                // Favorites is refreshed with a null parameter, while the other two tabs pass
                // RefreshType.ForceRestart.
                FavoriteViewModel.RefreshCommand.Execute(null);
            }
            else if (CurrentTab?.FirstOrDefault() == SelectedTabItem.AllMachines)
            {
                AllMachineViewModel.RefreshCommand.Execute(RefreshType.ForceRestart);
            }
            else
            {
                AllGroupViewModel.RefreshCommand.Execute(RefreshType.ForceRestart);
            }
        }

        private void NavigationService_CurrentTabChanged(object sender, SelectedTabItem e)
        {
            // A main page that was replaced (logout and login, a new language) lets go of the
            // app-wide tab changes, so only the shown main page refreshes its lists.
            if (_NavigationService.GetCurrentPage().BindingContext != this)
            {
                _NavigationService.CurrentTabChanged -= NavigationService_CurrentTabChanged;
                return;
            }

            // Any value other than Favorites or AllMachines falls back to AllGroups.
            if (e == SelectedTabItem.Favorites)
            {
                // CurrentTab is set before Refresh runs so that Refresh sees the new tab; for
                // example, AllMachines shows search and sort and reloads the machine list with
                // ForceRestart.
                CurrentTab = _TappedPages.Where(u => u.Equals(SelectedTabItem.Favorites)).ToList();
                Refresh();
            }
            else if (e == SelectedTabItem.AllMachines)
            {
                CurrentTab = _TappedPages.Where(u => u.Equals(SelectedTabItem.AllMachines)).ToList();
                Refresh();
            }
            else
            {
                CurrentTab = _TappedPages.Where(u => u.Equals(SelectedTabItem.AllGroups)).ToList();
                Refresh();
            }
        }

        #region ToolBarItemClicked functions
        /// <summary>
        /// Calls Refresh for the current tab.
        /// </summary>
        private void RefreshUwpToolBarItemClicked(object obj)
        {
            Refresh();
        }

        private void SortToolBarItemClicked(object obj)
        {
            // The sort page receives only the settings service.
            _NavigationService.NavigateAsync("SortPage", new object[] {_SettingsService}, true);
        }

        private void SearchCompleted(object obj)
        {
            // The page title is the localized SEARCH_RESULT text followed by the search text in
            // quotes; for example, "pump" gives SEARCH_RESULT "pump". The two empty strings come
            // before the raw search text at the end of the array.
            _NavigationService.NavigateAsync("FilteredMachinePage", new object[] {_NavigationService,
                _BusinessService, _SettingsService, _FavoriteSettingService, _DeviceWrapper, _DialogService,
                _ResourceManager, _LoginManager, _ThemeManager, $"{AppResources.SEARCH_RESULT} \"{SearchText}\"", string.Empty, string.Empty, SearchText}, true);
        }

        
        #endregion
    }
}
