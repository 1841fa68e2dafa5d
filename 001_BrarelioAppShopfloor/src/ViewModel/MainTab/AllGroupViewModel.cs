/*
 * Backs a paged list of production groups. AllGroupViewModel fetches pages of Group records from
 * the business service, keeps them in one growing list, and hands that list with a row factory to
 * UpdateLogic.DoUpdate to keep a collection of AllGroupsItemViewModel rows in step. Each row
 * derives a current count, a trend, a colour and a bar chart from its group's
 * ProductionCountHistory, and toggles a favourite flag stored in the favourite setting service.
 * Page 1 replaces the stored list and later pages are appended to it. Choosing a row opens the
 * single-group page and then clears the selection, so the same row can be chosen again.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microcharts;
using Brarelio.App.Shopfloor.BusinessLogic.Helper;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Controls;
using Brarelio.App.Shopfloor.Localization;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Brarelio.Common.Api.Interface.Sorting;
using Xamarin.Essentials;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using SimpleDelegateCommand = Brarelio.App.Shopfloor.Common.SimpleDelegateCommand;

namespace Brarelio.App.Shopfloor.ViewModel.MainTab
{
    /// <summary>
    /// One list row. Item holds a Group, and Update copies new data into it, raising change
    /// notifications only for the values that actually differ.
    /// </summary>
    public class AllGroupsItemViewModel : ModelBase, IUpdateable
    {
        private readonly IFavoriteSettingService _FavoriteSettingService;
        private readonly IDialogService _DialogService;
        private readonly IResourceManager _ResourceManager;

        public AllGroupsItemViewModel(IFavoriteSettingService favoriteSettingService,
            IDialogService dialogService,
            IResourceManager resourceManager)
        {
            BtFavoriteClickedCommand = new SimpleDelegateCommand(FavoriteButtonClicked);
            _FavoriteSettingService = favoriteSettingService;
            _DialogService = dialogService;
            _ResourceManager = resourceManager;
        }

        public ICommand BtFavoriteClickedCommand { get; }

        /// <summary>
        /// Uses the last history entry as the current count, and 0 when the history is null or
        /// empty.
        /// </summary>
        public int NumOfMachineInProduction
        {
            get
            {
                if (Group.ProductionCountHistory != null && Group.ProductionCountHistory.Count > 0)
                {
                    return Group.ProductionCountHistory.Last();
                }

                return 0;
            }
        }

        public int NumOfMachinesInGroup
        {
            get { return Group.DeviceIds?.Count ?? 0; }
        }

        /// <summary>
        /// A change of zero counts as positive, so an unchanged count is shown in the positive
        /// colour.
        /// </summary>
        public Color ColorOfMachineProductionChanges
        {
            get
            {
                if (NumOfMachinesChangeProductionLastHour >= 0)
                {
                    return _ResourceManager.GetItem<Color>("TextColorPositiveValue");
                }

                return _ResourceManager.GetItem<Color>("TextColorNegativeValue");
            }
        }

        /// <summary>
        /// Difference between the last two history entries: for [5, 7, 4] it gives 4 - 7 = -3,
        /// which selects the negative colour. With fewer than two entries it gives 0.
        /// </summary>
        public int NumOfMachinesChangeProductionLastHour
        {
            get
            {
                if (Group.ProductionCountHistory != null && Group.ProductionCountHistory.Count > 1)
                {
                    return Group.ProductionCountHistory.Last() - Group.ProductionCountHistory[Group.ProductionCountHistory.Count-2];
                }

                return 0;
            }
        }

        /// <summary>
        /// No local copy is kept: the getter asks the service each time, so the service's state is
        /// the only source of truth.
        /// </summary>
        public bool IsFavorite
        {
            get
            {
                return _FavoriteSettingService.IsFavoriteGroup(Item.Id);
            }
            set
            {
                // When the service refuses the change, the alert is started without awaiting it,
                // so the setter returns at once.
                if (!_FavoriteSettingService.UpdateGroupId(Item.Id, value))
                {
                    _DialogService.ShowAlertAsync(
                        AppResources.YOU_REACHED_THE_MAX_NUMBER_OF_FAVORITES,
                        AppResources.MAXIMUM_OF_FAVORITES,
                        AppResources.OK);
                }

                // Raised whether or not the update succeeded. Bindings re-read the service's
                // actual state, which puts a refused toggle back.
                OnPropertyChanged(nameof(IsFavorite));
                OnPropertyChanged(nameof(ImageFavorite));
            }
        }

        /// <summary>
        /// Picks an icon resource key by favourite state; the cast requires string values under
        /// both keys.
        /// </summary>
        public string ImageFavorite
        {
            get
            {
                if (IsFavorite)
                {
                    return (string) Application.Current.Resources["IconFavoriteActive"];
                }

                return (string) Application.Current.Resources["IconFavorite"];
            }
        }

        /// <summary>
        /// A new chart is built on every read, from the history, the group's device count and the
        /// app colour.
        /// </summary>
        public BarChart Chart
        {
            get { return MicrochartsHelper.GetBarChart(Group.ProductionCountHistory, 12, Group.DeviceIds.Count, _ResourceManager.GetItem<Color>("AppColor")); }
        }

        /// <summary>
        /// Starts as an empty Group so that Group and the derived properties have an object to read
        /// before the first Update.
        /// </summary>
        UpdateModelBase _Item = new Group();
        public UpdateModelBase Item
        {
            get => _Item;
            set
            {
                // Assigning the same item again raises no notifications.
                if (value == _Item)
                {
                    return;
                }

                _Item = value;
                OnPropertyChanged(nameof(Item));
                OnPropertyChanged(nameof(Group));
            }
        }

        public Group Group
        {
            // Null when Item holds something other than a Group.
            get { return _Item as Group; }
        }

        /// <summary>
        /// Items that are not a Group are ignored. Fields are copied into the existing Group rather
        /// than replacing it, so each dependent property is raised only when its source changed.
        /// </summary>
        public void Update(UpdateModelBase item)
        {
            if(item is Group details)
            {
                // Rebuilds the backing Group if Item was set to null, because the copies below
                // write through Group.
                if(_Item == null)
                {
                    _Item = new Group();
                }

                Group.Id = details.Id;
                if(Group.Name != details.Name)
                {
                    Group.Name = details.Name;
                }

                // Collections are compared by content through ObservableCollectionComparer. The
                // incoming collection reference is adopted only when they differ.
                if(!ObservableCollectionComparer<string>.Equal(Group.DeviceIds, details.DeviceIds))
                {
                    Group.DeviceIds = details.DeviceIds;
                    OnPropertyChanged(nameof(NumOfMachinesInGroup));
                }

                if(!ObservableCollectionComparer<int>.Equal(Group.ProductionCountHistory, details.ProductionCountHistory))
                {
                    Group.ProductionCountHistory = details.ProductionCountHistory;
                    OnPropertyChanged(nameof(NumOfMachineInProduction));
                    OnPropertyChanged(nameof(ColorOfMachineProductionChanges));
                    OnPropertyChanged(nameof(NumOfMachinesChangeProductionLastHour));
                    OnPropertyChanged(nameof(Chart));
                }
                
                // Always raised, because favourite state lives in the service and can change
                // without any change to the group data.
                OnPropertyChanged(nameof(IsFavorite));
                OnPropertyChanged(nameof(ImageFavorite));
            }
        }
        
        /// <summary>
        /// Goes through the IsFavorite setter, so the service's limit check and the alert apply to
        /// button clicks too.
        /// </summary>
        private void FavoriteButtonClicked(object obj)
        {
            if (IsFavorite)
            {
                IsFavorite = false;
            }
            else
            {
                IsFavorite = true;
            }
        }
    }

    public class AllGroupViewModel : InfiniteRefreshModelBase<Group>
    {
        public readonly IDeviceWrapper _DeviceWrapper;
        private readonly INavigationService _NavigationService;
        private readonly IBusinessService _BusinessService;
        private readonly ISettingsService _SettingsService;
        private readonly IFavoriteSettingService _FavoriteSettingService;
        private readonly IDialogService _DialogService;
        private readonly IResourceManager _ResourceManager;
        private readonly ILoginManager _LoginManager;
        private readonly IThemeManager _ThemeManager;

        public AllGroupViewModel(INavigationService navigationService,
            IBusinessService businessService,
            ISettingsService settingsService,
            IFavoriteSettingService favoriteSettingService,
            IDeviceWrapper deviceWrapper,
            IDialogService dialogService,
            IResourceManager resourceManager,
            ILoginManager loginManager,
            IThemeManager themeManager) : base(loginManager, dialogService)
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
        /// All groups loaded so far, across pages.
        /// </summary>
        private ObservableCollection<Group> _Groups = new ObservableCollection<Group>();

        private ObservableCollection<AllGroupsItemViewModel> _AllGroupItemViewModels = new ObservableCollection<AllGroupsItemViewModel>();
        
        public ObservableCollection<AllGroupsItemViewModel> AllGroupItemViewModels
        {
            get { return _AllGroupItemViewModels; }
            set
            {
                // Reference comparison: assigning the same collection instance raises nothing.
                if (object.Equals(value, _AllGroupItemViewModels))
                {
                    return;
                }

                _AllGroupItemViewModels = value;
                OnPropertyChanged(nameof(AllGroupItemViewModels));
            }
        }

        private AllGroupsItemViewModel _SelectedGroupItem;
        
        /// <summary>
        /// Nothing opens while a load is running, but the selection is still cleared. The page gets
        /// the services and the group Id as arguments.
        /// </summary>
        public AllGroupsItemViewModel SelectedGroupItem
        {
            get { return _SelectedGroupItem; }
            set
            {
                if (object.Equals(value, _SelectedGroupItem))
                {
                    return;
                }

                _SelectedGroupItem = value;
                if(_SelectedGroupItem != null && !IsBusy)
                {
                    _NavigationService.NavigateAsync("SingleGroupPage", new object[] { _NavigationService, _BusinessService, _SettingsService, _FavoriteSettingService, _DeviceWrapper, _DialogService, _ResourceManager, _LoginManager, _ThemeManager, _SelectedGroupItem.Item.Id }, true);
                }

                OnPropertyChanged(nameof(SelectedGroupItem));
                // The nested set stores null, raises the change again and skips navigation, so the
                // list shows no lasting selection.
                SelectedGroupItem = null;
            }
        }

        public bool IsNoDataAvailable
        {
            // Stays false until a load has finished, so the empty state does not show while the
            // first page is still loading.
            get { return !(_AllGroupItemViewModels?.Count > 0) && _DataLoaded; }
        }
        protected override ObservableCollection<Group> LoadData()
        {
            // The service sets _AllLoaded through the out parameter. Page and Size come from the
            // base class.
            return _BusinessService.GetGroups(out _AllLoaded, Page, Size);
        }

        protected override async Task UpdateUI(ObservableCollection<BusinessLogic.Model.Group> groups)
        {
            // On platforms other than iOS the update is moved to the main thread. On iOS it runs
            // on the calling thread.
            if (_DeviceWrapper.GetRuntimePlatform() != "iOS")
            {
                await MainThread.InvokeOnMainThreadAsync(() => { DoUpdate(groups); });
            }
            else
            {
                DoUpdate(groups);
            }
        }

        private void DoUpdate(ObservableCollection<BusinessLogic.Model.Group> groups)
        {
            try
            {
                // Page 1 is a fresh load and replaces the stored list, dropping earlier pages.
                // Later pages are appended.
                if (Page == 1)
                {
                    _Groups = groups;
                }
                else
                {
                    foreach (var group in groups)
                    {
                        _Groups.Add(group);
                    }
                }
                
                // Passed by ref so the helper can replace the row collection; the explicit
                // notification below covers that case.
                ViewModel.Base.UpdateLogic.DoUpdate(_Groups, ref _AllGroupItemViewModels, CreateAllGroupsItemViewModel);
                  
                _DataLoaded = true;
                OnPropertyChanged(nameof(AllGroupItemViewModels));
                OnPropertyChanged(nameof(IsNoDataAvailable));
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
        }
        
        private AllGroupsItemViewModel CreateAllGroupsItemViewModel()
        {
            // Each row gets the same favourite, dialog and resource services as this view model.
            return new AllGroupsItemViewModel(_FavoriteSettingService, _DialogService, _ResourceManager);
        }
    }
}
