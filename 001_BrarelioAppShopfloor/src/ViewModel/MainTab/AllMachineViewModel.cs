/*
 * Lists devices page by page. LoadData fetches a page sorted by the current settings and also
 * records the total device count. UpdateUI, on the main thread, replaces or extends the stored
 * device list and passes it with a row factory to UpdateLogic.DoUpdate to keep the
 * MachineItemViewModel rows in step. Choosing a row opens the detail page and passes it the row's
 * index and this view model. Through ILoadNextDevicesHandler that page can request the next page
 * and wait for LoadNextDevicesFinished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Helper;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.App.Shopfloor.ViewModel.ItemTemplates;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Brarelio.Common.Api.Interface.Sorting;
using Xamarin.Essentials;

namespace Brarelio.App.Shopfloor.ViewModel.MainTab
{
    public class AllMachineViewModel : InfiniteRefreshModelBase<DeviceItem>, ILoadNextDevicesHandler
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
        /// <summary>
        /// All devices loaded so far, across pages.
        /// </summary>
        private  ObservableCollection<DeviceItem> _Devices = new ObservableCollection<DeviceItem>();

        public AllMachineViewModel(INavigationService navigationService,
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

        private ObservableCollection<MachineItemViewModel> _MachineItemViewModels = new ObservableCollection<MachineItemViewModel>();
        
        public ObservableCollection<MachineItemViewModel> MachineItemViewModels
        {
            get
            {
                return _MachineItemViewModels;
            }
            set
            {
                if (Equals(value, _MachineItemViewModels))
                {
                    return;
                }

                _MachineItemViewModels = value;
                OnPropertyChanged(nameof(MachineItemViewModels));
            }
        }

        private MachineItemViewModel _SelectedMachineItem;

        public MachineItemViewModel SelectedMachineItem
        {
            get { return _SelectedMachineItem; }
            set
            {
                if (Equals(value, _SelectedMachineItem))
                {
                    return;
                }

                _SelectedMachineItem = value;
                // Unlike the group list, the change is raised before navigating. The selection is
                // cleared only when navigation happens, so it stays set while a load is running.
                OnPropertyChanged(nameof(SelectedMachineItem));
                if(_SelectedMachineItem != null && !IsBusy)
                {
                    // The index refers to the current row list. Passing this gives the detail page
                    // access to LoadNextDevices, DeviceIds and TotalDevicesCount.
                    _NavigationService.NavigateAsync("MachineDetailPage", new object[] {_BusinessService, _DeviceWrapper, _DialogService, _ResourceManager, _LoginManager, _MachineItemViewModels.IndexOf(_SelectedMachineItem), this}, true);
                    SelectedMachineItem = null;
                }
            }
        }

        public bool IsNoDataAvailable
        {
            get { return !(_MachineItemViewModels?.Count > 0) && _DataLoaded; }
        }

        /// <summary>
        /// Overwritten by the out parameter on every load.
        /// </summary>
        private int _TotalDevicesCount;
        protected override ObservableCollection<DeviceItem> LoadData()
        {
            // Sort parameters are rebuilt from the settings on each load, so changed settings
            // apply from the next page or refresh on.
            return _BusinessService.GetDevicesForList(out _AllLoaded, out _TotalDevicesCount, null, null, null, Page, Size, SortParametersHelper.CreateSortParameters(_SettingsService));
        }
        
        protected override async Task UpdateUI(ObservableCollection<DeviceItem> devices)
        {
            // Unlike the group list, this always runs on the main thread, whatever the platform.
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                try
                {
                    if (Page == 1)
                    {
                        // Page 1 replaces the stored list. Later pages are appended to it.
                        _Devices = devices;
                    }
                    else
                    {
                        foreach (var device in devices)
                        {
                            _Devices.Add(device);
                        }
                    }
                    
                    ViewModel.Base.UpdateLogic.DoUpdate(_Devices, ref _MachineItemViewModels, CreateMachineItemViewModel);

                    _DataLoaded = true;
                    OnPropertyChanged(nameof(MachineItemViewModels));
                    OnPropertyChanged(nameof(IsNoDataAvailable));
                }
                catch (Exception e)
                {
                    // Errors are written to the console and swallowed, and _DataLoaded stays
                    // unchanged.
                    System.Console.WriteLine(e);
                }
            });
            // Raised after the main-thread work finishes, even when it failed, so a caller waiting
            // on the next page is always released.
            LoadNextDevicesFinished?.Invoke(this, new EventArgs());
        }

        private MachineItemViewModel CreateMachineItemViewModel()
        {
            return new MachineItemViewModel(_FavoriteSettingService, _DialogService, _ResourceManager, _ThemeManager);
        }

        public void LoadNextDevices()
        {
            // When a load does start, the finished event comes later from UpdateUI.
            ExecuteRefreshCommand(RefreshType.ContinueLoading);
            // No load started (all pages loaded): the waiting caller is released at once.
            if (!IsBusy) LoadNextDevicesFinished?.Invoke(this, new EventArgs());
        }

        public event EventHandler LoadNextDevicesFinished;
        
        
        public List<string> DeviceIds
        {
            // A new list of the loaded rows' device ids, in list order, on every read.
            get { return _MachineItemViewModels.Select(x => x.DeviceItem.Id).ToList(); }
        }

        public int TotalDevicesCount
        {
            // The total reported by the last load. It can exceed the number of loaded rows while
            // pages remain.
            get { return _TotalDevicesCount; }
        }
    }
}
