/*
 * Shows a paged list of machines filtered by optional group, production state and text, built on
 * the infinite-refresh base. LoadData asks the business service for the current Page and Size
 * using the sort order from settings, and the service's out values set _AllLoaded and the total
 * count. UpdateUI, on the main thread, replaces the device list for page 1 or appends later pages,
 * then syncs the item view models through UpdateLogic.DoUpdate. Selecting an item opens the detail
 * page with the item's index and this view model, which can load further pages on request and
 * signals each finished update through LoadNextDevicesFinished.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Brarelio.App.Shopfloor.BusinessLogic.Exception;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Helper;
using Brarelio.App.Shopfloor.Localization;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.App.Shopfloor.ViewModel.ItemTemplates;
using Brarelio.Common.Api.Interface.Sorting;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.ViewModel.FilteredMachines
{
	public class FilteredMachineViewModel : InfiniteRefreshModelBase<DeviceItem>, ILoadNextDevicesHandler
    {
        #region ICommands

        public ICommand SortToolBarItemCommand { get; }

        #endregion

        #region ListItemViewModels

        /// <summary>
        /// UpdateUI passes this by ref to UpdateLogic.DoUpdate, so the reference can be replaced
        /// there; UpdateUI raises MachineItemViewModels afterwards in either case.
        /// </summary>
        private ObservableCollection<MachineItemViewModel> _MachineItemViewModels = new ObservableCollection<MachineItemViewModel>();

        public ObservableCollection<MachineItemViewModel> MachineItemViewModels
        {
            get => _MachineItemViewModels;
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

        #endregion ListItemViewModels

        #region Properties

        private readonly INavigationService _NavigationService;
        private readonly IBusinessService _BusinessService;
        private readonly ISettingsService _SettingsService;
        private readonly IFavoriteSettingService _FavoriteSettingService;
		public readonly IDeviceWrapper _DeviceWrapper;
		private readonly IDialogService _DialogService;
        private readonly IResourceManager _ResourceManager;
        private readonly ILoginManager _LoginManager;
		private readonly IThemeManager _ThemeManager;

        /// <summary>
        /// Raw devices loaded since the last restart; for page 1 it becomes the returned collection
        /// itself.
        /// </summary>
        private ObservableCollection<DeviceItem> _FilteredDevices = new ObservableCollection<DeviceItem>();
        private string _Title;
		private string _GroupId;
		private string _ProductionStateId;
		private string _FilterText;
        /// <summary>
        /// Filled by the business service through an out argument on each load, and exposed as
        /// TotalDevicesCount.
        /// </summary>
        private int _TotalDevicesCount;

        #endregion Properties

        #region Constructor

        /// <summary>
        /// _GroupId and _ProductionStateId are set only here; Title and FilterText go through their
        /// setters and raise change notifications.
        /// </summary>
        public FilteredMachineViewModel(INavigationService navigationService,
							IBusinessService businessService,
							ISettingsService settingsService,
							IFavoriteSettingService favoriteSettingService,
							IDeviceWrapper deviceWrapper,
							IDialogService dialogService,
							IResourceManager resourceManager,
							ILoginManager loginManager,
							IThemeManager themeManager,
							string title = null,
							string groupId = null,
							string productionStateId = null,
							string filterText = null) : base(loginManager, dialogService)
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

			Title = title;
			_GroupId = groupId;
			_ProductionStateId = productionStateId;
			FilterText = filterText;

			SortToolBarItemCommand = new SimpleDelegateCommand(SortToolBarItemClicked);
		}

		#endregion Constructor

		#region Public Properties

		public string Title
        {
            get => _Title;
            set
            {
                if (Equals(value, _Title))
                {
                    return;
                }

                _Title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

		public string FilterText
		{
			get => _FilterText;
			set
			{
				if (Equals(value, _FilterText))
				{
					return;
				}

				_FilterText = value;
				OnPropertyChanged(nameof(FilterText));
			}
		}

		/// <summary>
		/// False until UpdateUI sets _DataLoaded, so an empty list before the first load does not
		/// count as "no data".
		/// </summary>
		public bool IsNoDataAvailable => _MachineItemViewModels.Count <= 0 && _DataLoaded;

        private MachineItemViewModel _SelectedMachineItem;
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
                OnPropertyChanged(nameof(SelectedMachineItem));

                // Navigates only when not busy, and a selection made while busy stays set. The
                // index sent is the item's position in MachineItemViewModels, and this view model
                // is passed along. Resetting to null re-enters the setter without navigating and
                // lets the same item be picked again.
                if (_SelectedMachineItem != null && !IsBusy)
                {
                    _NavigationService.NavigateAsync("MachineDetailPage", new object[] { _BusinessService, _DeviceWrapper, _DialogService, _ResourceManager, _LoginManager, _MachineItemViewModels.IndexOf(_SelectedMachineItem), this }, true);
                    SelectedMachineItem = null;
                }
            }
        }

        #endregion Public Properties
        #region Private methods

        #region Infinite Scroll
      
		/// <summary>
		/// Runs on the background thread. Sort parameters are rebuilt from settings on every call,
		/// so a change made on the sort page applies from the next load.
		/// </summary>
		protected override ObservableCollection<DeviceItem> LoadData()
        {
            return _BusinessService.GetDevicesForList(out _AllLoaded, out _TotalDevicesCount, _GroupId, _ProductionStateId, _FilterText, Page, Size, SortParametersHelper.CreateSortParameters(_SettingsService));
        }

        /// <summary>
        /// Called from the base class's background thread; the list work is moved to the main
        /// thread and awaited.
        /// </summary>
        protected override async Task UpdateUI(ObservableCollection<DeviceItem> devices)
        {
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                try
                {
                    // Page is read at the moment this runs on the main thread.
                    if (Page == 1)
                    {
                        _FilteredDevices = devices;
                    }
                    else
                    {
                        foreach (var newItem in devices)
                        {
                            _FilteredDevices.Add(newItem);
                        }
                    }

                    // Brings the item view models in line with _FilteredDevices, creating new ones
                    // through CreateMachineItemViewModel.
                    UpdateLogic.DoUpdate(_FilteredDevices, ref _MachineItemViewModels, CreateMachineItemViewModel);
                    _DataLoaded = true;
                    OnPropertyChanged(nameof(MachineItemViewModels));
                    OnPropertyChanged(nameof(IsNoDataAvailable));
                }
                catch (Exception exception)
                {
                    // Any exception during the merge is written to the console and swallowed, so
                    // the finished event below is still raised.
                    Console.WriteLine(exception);
                }
            });

            // Raised after every completed UI update, including pull-down reloads, not only for
            // LoadNextDevices requests.
            LoadNextDevicesFinished?.Invoke(this, EventArgs.Empty);
        }

		private MachineItemViewModel CreateMachineItemViewModel()
		{
			return new MachineItemViewModel(_FavoriteSettingService, _DialogService, _ResourceManager, _ThemeManager);
		}
		#endregion
		#endregion Private methods
		#region Commands

		/// <summary>
		/// Opens the sort page with the settings service; the list is not reloaded here.
		/// </summary>
		private void SortToolBarItemClicked(object obj)
        {
			_NavigationService.NavigateAsync("SortPage", new object[] { _SettingsService }, true);
		}

		#endregion Commands

		#region ILoadNextDevicesHandler implementation

		/// <summary>
		/// If a load is already running, the command does nothing and that load's UpdateUI raises
		/// LoadNextDevicesFinished.
		/// </summary>
		public void LoadNextDevices()
        {
	        // ContinueLoading is neither ForceRestart nor Pulldown, so the base class advances to the
	        // next page.
	        ExecuteRefreshCommand(RefreshType.ContinueLoading);
	        // No load started (all pages loaded): the waiting caller is released at once.
	        if (!IsBusy) LoadNextDevicesFinished?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler LoadNextDevicesFinished;

		#endregion

		#region Public Accessors

		/// <summary>
		/// Ids in list order, so an index passed to the detail page points at the same device here.
		/// </summary>
		public List<string> DeviceIds => _MachineItemViewModels.Select(x => x.DeviceItem.Id).ToList();
		public int TotalDevicesCount => _TotalDevicesCount;

		#endregion
    }
}
