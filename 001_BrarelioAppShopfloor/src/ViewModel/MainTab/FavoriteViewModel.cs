/*
 * Shows the user's favorite groups and machines in two collections. RefreshData loads groups and
 * devices for the stored favorite ids and removes stored ids for which nothing came back. It then,
 * on the main thread, merges the results into the collections through UpdateLogic.DoUpdate and
 * re-attaches PropertyChanged handlers, so toggling an item's IsFavorite triggers another refresh.
 * Selecting a group or machine opens a detail page and then clears both selections, so the same
 * item can be tapped again. IsNoDataAvailable stays false until _DataLoaded is set by the first
 * refresh, so the empty message does not show before data arrives.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.App.Shopfloor.ViewModel.ItemTemplates;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.ViewModel.MainTab
{
    public class FavoriteViewModel : RefreshModelBase
    {
        private readonly INavigationService _NavigationService;
        private readonly IBusinessService _BusinessService;
        private readonly ISettingsService _SettingsService;
        private readonly IFavoriteSettingService _FavoriteSettingService;
        public readonly IDeviceWrapper _DeviceWrapper;
        public readonly IDialogService _DialogService;
        private readonly IResourceManager _ResourceManager;
        private readonly ILoginManager _LoginManager;
        private readonly IThemeManager _ThemeManager;

        private AllGroupsItemViewModel _SelectedGroupItem;
        private MachineItemViewModel _SelectedMachineItem;

        private ObservableCollection<AllGroupsItemViewModel> _FavoriteGroupViewModels =
            new ObservableCollection<AllGroupsItemViewModel>();
        private ObservableCollection<MachineItemViewModel> _FavoriteMachineViewModels =
            new ObservableCollection<MachineItemViewModel>();
     
        /// <summary>
        /// loginManager and dialogService are also handed to the base class.
        /// </summary>
        public FavoriteViewModel(INavigationService navigationService, IBusinessService businessService,
            ISettingsService settingsService, IFavoriteSettingService favoriteSettingService,
            IDeviceWrapper deviceWrapper, IDialogService dialogService,
            IResourceManager resourceManager, ILoginManager loginManager, IThemeManager themeManager) : base(loginManager, dialogService)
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
        }

        /// <summary>
        /// Within this class, the two visibility flags are raised only from RefreshData, not from
        /// the collection setters.
        /// </summary>
        public bool IsGroupCollectionVisible => _FavoriteGroupViewModels?.Count > 0;
        public bool IsMachineCollectionVisible => _FavoriteMachineViewModels?.Count > 0;
        
        public ObservableCollection<AllGroupsItemViewModel> FavoriteGroupViewModels
        {
            get => _FavoriteGroupViewModels;
            set
            {
                if (Equals(value, _FavoriteGroupViewModels))
                {
                    return;
                }

                _FavoriteGroupViewModels = value;

                OnPropertyChanged(nameof(FavoriteGroupViewModels));
            }
        }
        
        public AllGroupsItemViewModel SelectedGroupItem
        {
            get => _SelectedGroupItem;
            set
            {
                if (Equals(value, _SelectedGroupItem))
                {
                    return;
                }

                _SelectedGroupItem = value;

                // While IsBusy, a tap selects nothing useful: navigation is skipped but the
                // selection is still cleared below.
                if (_SelectedGroupItem != null && !IsBusy)
                {
                    // The argument array carries the shared services followed by the selected
                    // group's Id.
                    _NavigationService.NavigateAsync("SingleGroupPage", new object[] {_NavigationService, _BusinessService,
                        _SettingsService, _FavoriteSettingService, _DeviceWrapper, _DialogService, _ResourceManager, _LoginManager, _ThemeManager, _SelectedGroupItem.Item.Id}, true);
                }
                
                OnPropertyChanged(nameof(SelectedGroupItem));
                // Re-entering the setter with null skips navigation, raises the change once more,
                // and the nested null assignment stops at the Equals check; clearing
                // SelectedMachineItem ends the same way. The recursion therefore always terminates
                // after a few steps.
                SelectedGroupItem = null;
                SelectedMachineItem = null;
            }
        }

        public ObservableCollection<MachineItemViewModel> FavoriteMachineViewModels
        {
            get => _FavoriteMachineViewModels;
            set
            {
                if (Equals(value, _FavoriteMachineViewModels))
                {
                    return;
                }

                _FavoriteMachineViewModels = value;

                OnPropertyChanged(nameof(FavoriteMachineViewModels));
            }
        }

        public MachineItemViewModel SelectedMachineItem
        {
            get => _SelectedMachineItem;
            set
            {
                if (Equals(value, _SelectedMachineItem))
                {
                    return;
                }

                _SelectedMachineItem = value;

                // Same busy rule as for groups.
                if (_SelectedMachineItem != null && !IsBusy)
                {
                    // Passes the tapped machine's position plus the Ids of all favorite machines;
                    // for example, tapping the third of five machines sends index 2 and a list of
                    // five Ids.
                    _NavigationService.NavigateAsync("MachineDetailPage", new object[] {_BusinessService, _DeviceWrapper,
                        _DialogService, _ResourceManager, _LoginManager, _FavoriteMachineViewModels.IndexOf(_SelectedMachineItem),
                        _FavoriteMachineViewModels.Select(x => x.DeviceItem.Id).ToList()}, true);
                }
                
                OnPropertyChanged(nameof(SelectedMachineItem));
                SelectedMachineItem = null;
                SelectedGroupItem = null;
            }
        }

        /// <summary>
        /// The empty state needs both lists empty and at least one completed refresh.
        /// </summary>
        public bool IsNoDataAvailable => !(_FavoriteMachineViewModels?.Count > 0) && !(_FavoriteGroupViewModels?.Count > 0) &&
                             _DataLoaded;
        

        protected override void RefreshData()
        {
            // Data is fetched on the calling thread; only the collection updates below are moved
            // to the main thread.
            var newGroups = _BusinessService.GetGroups(_FavoriteSettingService.FavoriteGroupIds);
            var newMachines = _BusinessService.GetDevicesForList(_FavoriteSettingService.FavoriteDeviceIds);

            // Stale ids are removed only when the counts differ; for example, stored ids 1, 2 and
            // 3 with groups 1 and 3 returned remove id 2. ToList materializes the ids before
            // UpdateGroupId changes the stored set.
            if (newGroups != null && _FavoriteSettingService.FavoriteGroupIds != null &&
                newGroups.Count != _FavoriteSettingService.FavoriteGroupIds.Count)
            {
                // Update saved FavoriteGroups
                foreach (var id in _FavoriteSettingService.FavoriteGroupIds.Where(x => !newGroups.Select(y => y.Id).Contains(x)).ToList())
                {
                    _FavoriteSettingService.UpdateGroupId(id, false);
                }
            }

            // Same pruning for machines, using UpdateDeviceId.
            if (newMachines != null && _FavoriteSettingService.FavoriteDeviceIds != null && newMachines.Count != _FavoriteSettingService.FavoriteDeviceIds.Count)
            {
                // Update saved FavoriteMachines
                foreach (var id in _FavoriteSettingService.FavoriteDeviceIds.Where(x => !newMachines.Select(y => y.Id).Contains(x)).ToList())
                {
                    _FavoriteSettingService.UpdateDeviceId(id, false);
                }
            }

            // The bound collections and their notifications are changed on the UI thread.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // Handlers are detached before the update and re-attached after it, so items
                    // kept by DoUpdate are never subscribed twice.
                    foreach (AllGroupsItemViewModel allGroupsItemViewModel in FavoriteGroupViewModels)
                    {
                        allGroupsItemViewModel.PropertyChanged -= AllGroupsItemViewModel_PropertyChanged;
                    }

                    foreach (MachineItemViewModel machineItemViewModel in FavoriteMachineViewModels)
                    {
                        machineItemViewModel.PropertyChanged -= MachineItemViewModel_PropertyChanged;
                    }

                    #region Update FavoriteGroupViewModels

                    // The field is passed by ref, so DoUpdate works on or replaces it without
                    // going through the setter; this is why the notifications are raised
                    // explicitly.
                    UpdateLogic.DoUpdate(newGroups, ref _FavoriteGroupViewModels, CreateAllGroupsItemViewModel);
                    // Set after the group update, so IsNoDataAvailable can turn true from now on.
                    _DataLoaded = true;

                    OnPropertyChanged(nameof(FavoriteGroupViewModels));
                    OnPropertyChanged(nameof(IsGroupCollectionVisible));

                    foreach (AllGroupsItemViewModel allGroupsItemViewModel in FavoriteGroupViewModels)
                    {
                        allGroupsItemViewModel.PropertyChanged += AllGroupsItemViewModel_PropertyChanged;
                    }

                    #endregion

                    #region Update FavoriteMachineViewModels

                    UpdateLogic.DoUpdate(newMachines, ref _FavoriteMachineViewModels, CreateMachineItemViewModel);

                    OnPropertyChanged(nameof(FavoriteMachineViewModels));
                    OnPropertyChanged(nameof(IsMachineCollectionVisible));

                    foreach (MachineItemViewModel machineItemViewModel in FavoriteMachineViewModels)
                    {
                        machineItemViewModel.PropertyChanged += MachineItemViewModel_PropertyChanged;
                    }

                    #endregion

                    // Raised last, after both lists are final.
                    OnPropertyChanged(nameof(IsNoDataAvailable));
                }
                catch (Exception e)
                {
                    // Any failure is written to the console and not rethrown, so the refresh never
                    // surfaces an error to the UI.
                    Console.WriteLine(e);
                }
            });
        }

        private void AllGroupsItemViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Toggling favorite on any item reloads the lists, so an item that is no longer a
            // favorite drops out of them.
            if (e.PropertyName == nameof(AllGroupsItemViewModel.IsFavorite))
            {
                RefreshCommand.Execute(null);
            }
        }

        private void MachineItemViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MachineItemViewModel.IsFavorite))
            {
                RefreshCommand.Execute(null);
            }
        }

        /// <summary>
        /// Factory that DoUpdate uses to create new item view models.
        /// </summary>
        private AllGroupsItemViewModel CreateAllGroupsItemViewModel()
        {
            return new AllGroupsItemViewModel(_FavoriteSettingService, _DialogService, _ResourceManager);
        }

        private MachineItemViewModel CreateMachineItemViewModel()
        {
            return new MachineItemViewModel(_FavoriteSettingService, _DialogService, _ResourceManager, _ThemeManager);
        }
    }
}
