/*
 * Shows one group's production states. RefreshData loads the group from the business service and
 * merges its items into a collection of item view models on the main thread. Two arrays split that
 * collection by ProductionStateProduction for separate lists. Selecting a row with machines, or
 * completing a search, navigates to the filtered machine page. Each navigation passes the services
 * plus group id, state id and search text.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Xamarin.Forms;
using SimpleDelegateCommand = Brarelio.App.Shopfloor.Common.SimpleDelegateCommand;

namespace Brarelio.App.Shopfloor.ViewModel.SingleGroup
{
    public class SingleGroupViewModel : RefreshModelBase
    {
        readonly INavigationService _NavigationService;
        readonly IBusinessService _BusinessService;
        readonly ISettingsService _SettingsService;
        readonly IFavoriteSettingService _FavoriteSettingService;
        /// <summary>
        /// Unlike the other services, this one is public.
        /// </summary>
        public readonly IDeviceWrapper _DeviceWrapper;
        readonly IDialogService _DialogService;
        readonly IResourceManager _ResourceManager;
        readonly ILoginManager _LoginManager;
        readonly IThemeManager _ThemeManager;


        ObservableCollection<SingleGroupItemViewModel> _SingleGroupItemViewModelsAll;
        SingleGroupItemViewModel _SelectedProductionStateItem;
        SingleGroupItemViewModel _SelectedProductionStateItemProduction;

        private readonly string _GroupId;
        private BusinessLogic.Model.SingleGroup _SingleGroup;
        private string _SearchText = string.Empty;

        public SingleGroupViewModel(
            INavigationService navigationService,
            IBusinessService businessService,
            ISettingsService settingsService,
            IFavoriteSettingService favoriteSettingService,
            IDeviceWrapper deviceWrapper,
            IDialogService dialogService,
            IResourceManager resourceManager,
            ILoginManager loginManager,
            IThemeManager themeManager,
            string groupId) : base(loginManager, dialogService)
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
            _GroupId = groupId;

            // Assigned through the setter, so the collection-changed handler is attached from the
            // start.
            SingleGroupItemViewModelsAll = new ObservableCollection<SingleGroupItemViewModel>();

            SearchCompletedCommand = new SimpleDelegateCommand(SearchCompleted);
        }

        /// <summary>
        /// Runs SearchCompleted, which navigates with the current SearchText.
        /// </summary>
        public ICommand SearchCompletedCommand { get; }

        public bool IsSearchBarVisible { get; } = true;

        public BusinessLogic.Model.SingleGroup SingleGroup
        {
            get => _SingleGroup;
            set
            {
                if (Equals(value, _SingleGroup)) return;

                _SingleGroup = value;
                OnPropertyChanged(nameof(SingleGroup));
            }
        }

        public ObservableCollection<SingleGroupItemViewModel> SingleGroupItemViewModelsAll
        {
            get => _SingleGroupItemViewModelsAll; set
            {
                if (Equals(value, _SingleGroupItemViewModelsAll)) return;

                // Moves the handler from the old collection to the new one. Without this, the old
                // collection would keep raising notifications and the new one would raise none.
                if (_SingleGroupItemViewModelsAll != null)
                    _SingleGroupItemViewModelsAll.CollectionChanged -= SingleGroupItemViewModelsAll_CollectionChanged;

                _SingleGroupItemViewModelsAll = value;

                if (_SingleGroupItemViewModelsAll != null)
                    _SingleGroupItemViewModelsAll.CollectionChanged += SingleGroupItemViewModelsAll_CollectionChanged;

                OnPropertyChanged(nameof(SingleGroupItemViewModelsAll));
                OnPropertyChanged(nameof(SingleGroupItemViewModelsFull));
                OnPropertyChanged(nameof(SingleGroupItemViewModelsReduced));
            }
        }

        private void SingleGroupItemViewModelsAll_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Full and Reduced are computed on each read, so any add, remove or replace in the
            // collection must re-announce them.
            OnPropertyChanged(nameof(SingleGroupItemViewModelsFull));
            OnPropertyChanged(nameof(SingleGroupItemViewModelsReduced));
        }

        /// <summary>
        /// Items in the production state go here; every other item lands in Reduced, so each item
        /// appears in exactly one array.
        /// </summary>
        public SingleGroupItemViewModel[] SingleGroupItemViewModelsFull => _SingleGroupItemViewModelsAll.Where(x => x.SingleGroupItem.ProductionStateProduction).ToArray();

        public SingleGroupItemViewModel[] SingleGroupItemViewModelsReduced => _SingleGroupItemViewModelsAll.Where(x => !x.SingleGroupItem.ProductionStateProduction).ToArray();

        public SingleGroupItemViewModel SelectedProductionStateItem
        {
            get => _SelectedProductionStateItem;
            set
            {
                if (Equals(value, _SelectedProductionStateItem)) return;
                _SelectedProductionStateItem = value;
                OnPropertyChanged(nameof(SelectedProductionStateItem));

                // Navigates only for a real selection whose state has at least one machine, and
                // not while a refresh is busy. The argument order matches the page's expected
                // parameters: services, group name, group id, state id, then an empty search text.
                if (_SelectedProductionStateItem != null && _SelectedProductionStateItem.SingleGroupItem.MachinesCount > 0 && !IsBusy)
                    _ = _NavigationService.NavigateAsync("FilteredMachinePage",
                        new object[] { _NavigationService, _BusinessService, _SettingsService, _FavoriteSettingService, _DeviceWrapper, _DialogService, _ResourceManager, _LoginManager, _ThemeManager, _SingleGroup.Name, _SingleGroup.Id, _SelectedProductionStateItem.Item.Id, string.Empty }, true);

                // Clears the selection through this setter so the same row can be tapped again. In
                // the nested call the condition is false, and the following reset stops at the
                // equality check.
                SelectedProductionStateItem = null;
            }
        }

        public SingleGroupItemViewModel SelectedProductionStateItemProduction
        {
            get => _SelectedProductionStateItemProduction;
            set
            {
                if (Equals(value, _SelectedProductionStateItemProduction)) return;
                _SelectedProductionStateItemProduction = value;
                OnPropertyChanged(nameof(SelectedProductionStateItemProduction));

                // Same rule as the other selection. It serves the second list, and its own field
                // keeps the two lists' selections independent.
                if (_SelectedProductionStateItemProduction != null && _SelectedProductionStateItemProduction.SingleGroupItem.MachinesCount > 0 && !IsBusy)
                    _ = _NavigationService.NavigateAsync("FilteredMachinePage",
                        new object[] { _NavigationService, _BusinessService, _SettingsService, _FavoriteSettingService, _DeviceWrapper, _DialogService, _ResourceManager, _LoginManager, _ThemeManager, _SingleGroup.Name, _SingleGroup.Id, _SelectedProductionStateItemProduction.Item.Id, string.Empty }, true);

                SelectedProductionStateItemProduction = null;
            }
        }

        public string SearchText
        {
            get => _SearchText;
            set
            {
                if (Equals(value, _SearchText)) return;
                _SearchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }

        protected override void RefreshData()
        {
            // The fetch runs on the calling thread; only the assignments below are marshalled to
            // the main thread, where bound properties must change.
            BusinessLogic.Model.SingleGroup singleGroup = _BusinessService.GetSingleGroup(_GroupId);

            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // A null result leaves the previous group and items on screen.
                    if (singleGroup != null)
                    {
                        SingleGroup = singleGroup;

                        // The update logic may hand back a new collection; it goes through the
                        // setter, which rewires the handler and raises the notifications.
                        var singleGroupItemViewModelsAll = SingleGroupItemViewModelsAll;
                        Base.UpdateLogic.DoUpdate(SingleGroup.SingleGroupItem, ref singleGroupItemViewModelsAll, CreateSingleGroupItemViewModel);
                        SingleGroupItemViewModelsAll = singleGroupItemViewModelsAll;
                    }
                }
                catch (Exception exc)
                {
                    // Errors during the merge are written to the console only, so a failed refresh
                    // leaves the view as it was.
                    Console.WriteLine(exc);
                }
            });
        }

        /// <summary>
        /// Factory that DoUpdate uses when it needs a new item view model; each one shares this
        /// page's resource manager.
        /// </summary>
        private SingleGroupItemViewModel CreateSingleGroupItemViewModel()
        {
            return new SingleGroupItemViewModel(_ResourceManager);
        }

        private void SearchCompleted(object obj)
        {
            // The page title is the localized prefix followed by the quoted search text. For
            // SearchText Press, it reads SEARCH_RESULT + " "Press"". Group id and state id are
            // empty, and the text is the last argument.
            _ = _NavigationService.NavigateAsync("FilteredMachinePage",
                new object[] { _NavigationService, _BusinessService, _SettingsService, _FavoriteSettingService, _DeviceWrapper, _DialogService, _ResourceManager, _LoginManager, _ThemeManager, Localization.AppResources.SEARCH_RESULT + " \"" + SearchText + "\"", string.Empty, string.Empty, SearchText }, true);
        }
    }

}
