/*
 * Drives a three-tab machine detail page (machine, order, infos) that steps through an ordered
 * list of device ids one device at a time. The constructor takes the id list either from a
 * load-next handler or from a plain list and picks the starting id by index. Back and Next move
 * that index and run the inherited refresh command, and RefreshData then fetches the device and
 * its infos for the current id and pushes them into the three child view models on the main
 * thread. When a handler is present and the last loaded id is reached, Next asks the handler for
 * more ids and finishes the step in the handler's completion callback. Tab taps and the two switch
 * commands only set CurrentCarouselPosition, whose setter recolors the tab captions and moves the
 * indicator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Xamarin.Forms;
using Brarelio.Common.Api.Interface.Sorting;
using Brarelio.App.Shopfloor.Common;
using Brarelio.App.Shopfloor.Common.App;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.Views.Enumeration;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.App.Shopfloor.ViewModel.ItemTemplates;
using Group = Brarelio.App.Shopfloor.BusinessLogic.Model.Group;
using AppHandler = Brarelio.App.Shopfloor.Common.AppHandler;
using SimpleDelegateCommand = Brarelio.App.Shopfloor.Common.SimpleDelegateCommand;

namespace Brarelio.App.Shopfloor.ViewModel.MachineDetailTab
{
    /// <summary>
    /// Owns the position in _DeviceIds and the matching _DeviceId; each navigation path changes
    /// both before running the refresh.
    /// </summary>
    public class MachineDetailPageViewModel : RefreshModelBase
    {
        private ICommand _SwitchToInfoLogCommand;
        private ICommand _SwitchToOrderCommand;

        public readonly IDeviceWrapper _DeviceWrapper;

        public InfosViewViewModel InfosViewViewModel { get; set; } = new InfosViewViewModel();
        
        private readonly IBusinessService _BusinessService;
        private readonly IDialogService _DialogService;
        private readonly IResourceManager _ResourceManager;
        private List<SelectedTabDetail> _TabDetails;
        private bool _IsMachineIndicator;
        private bool _IsOrderIndicator;
        private bool _IsInfoIndicator;
        private Color _ColorMachineTabText;
        private Color _ColorOrderTabText;
        private Color _ColorInfoTabText;
        private int _NumberOfInfos;

        /// <summary>
        /// Starts at -1 so the constructor's assignment of 0 gets past the setter's equality guard;
        /// with a start of 0 the setter would return early and no tab colors or indicators would
        /// ever be set for the first tab.
        /// </summary>
        private int _CurrentCarouselPosition = -1;
        private int _MachineNumber;
        private int _NumberOfMachines;
        /// <summary>
        /// Kept in step with _DeviceIds[_IndexOfDevice] by the constructor, BackClicked and
        /// LoadNext; LoadNext sets it to null if the index is not inside the list.
        /// </summary>
        private string _DeviceId;
        private int _IndexOfDevice;
        private List<string> _DeviceIds;
        
        private readonly ILoadNextDevicesHandler _LoadNextDevicesHandler;

        /// <summary>
        /// Precondition: loadNextDevicesHandler or deviceIds must be non-null and indexOfDevice
        /// must lie inside that list, because the starting id is read by indexing _DeviceIds
        /// directly and throws otherwise. If both are given, the handler wins and deviceIds is
        /// ignored. The total is written to the field, not the property, so no change notification
        /// is raised here.
        /// </summary>
        public MachineDetailPageViewModel(IBusinessService businessService, IDeviceWrapper deviceWrapper, IDialogService dialogService, IResourceManager resourceManager, ILoginManager loginManager, int indexOfDevice, ILoadNextDevicesHandler loadNextDevicesHandler = null, List<string> deviceIds = null) : base(loginManager, dialogService)
        {
            _BusinessService = businessService;
            _DeviceWrapper = deviceWrapper;
            _DialogService = dialogService;
            _ResourceManager = resourceManager;
            _LoadNextDevicesHandler = loadNextDevicesHandler;

            if(loadNextDevicesHandler != null)
            {
                // The handler's total can exceed the number of ids it has loaded so far;
                // NextClicked uses that gap to decide when to ask for more.
                _NumberOfMachines = loadNextDevicesHandler.TotalDevicesCount;
                _DeviceIds = loadNextDevicesHandler.DeviceIds;
            }
            else if(deviceIds != null)
            {
                _NumberOfMachines = deviceIds.Count;
                _DeviceIds = deviceIds;
            }

            _IndexOfDevice = indexOfDevice;
            _DeviceId = _DeviceIds[_IndexOfDevice];

            MachineViewViewModel = new MachineViewViewModel(_ResourceManager);
            OrderViewViewModel = new OrderViewViewModel(_ResourceManager);

            MachineTappedCommand = new SimpleDelegateCommand(MachineTapClicked);
            OrderTappedCommand = new SimpleDelegateCommand(OrderTapClicked);
            InfoTappedCommand = new SimpleDelegateCommand(InfoTapClicked);
            BackTappedCommand = new SimpleDelegateCommand(BackClicked);
            NextTappedCommand = new SimpleDelegateCommand(NextClicked);
            LogbookTappedCommand = new SimpleDelegateCommand(LogbookClicked);
            // The order of this list matches the carousel positions: 0 is Machine, 1 is Order, 2
            // is Info, the same numbers the tap handlers and switch commands assign.
            TabDetails = new List<SelectedTabDetail>()
                {SelectedTabDetail.Machine, SelectedTabDetail.Order, SelectedTabDetail.Info};
            CurrentCarouselPosition = 0;
        }

        private void InfoTapClicked(object obj)
        {
            CurrentCarouselPosition = 2;
        }

        private void OrderTapClicked(object obj)
        {
            CurrentCarouselPosition = 1;
        }

        private void MachineTapClicked(object obj)
        {
            CurrentCarouselPosition = 0;
        }
        
        private void LogbookClicked(object obj)
        {
            // The logbook app receives the current device id under the key "deviceId", so
            // whichever device the page shows at tap time is the one passed on.
            var parameter = new Dictionary<string, string>()
            {
                {"deviceId", _DeviceId.ToString()}
            };

            // IAppHandler is resolved from Xamarin's DependencyService on each tap, so a platform
            // implementation must be registered for this to work.
            DependencyService.Get<IAppHandler>().LaunchApp(AppHandler.AppLinkingType.Logbook, parameter);
        }

        /// <summary>
        /// Advances one device. Without a handler it stops at the last id: with three ids, index 1
        /// moves to 2 and index 2 does nothing. With a handler and 20 of 50 ids loaded, index 19
        /// starts a load and the move happens in the completion callback, while index 5 moves
        /// straight on. If more ids are loaded than the handler's total, the tap does nothing.
        /// </summary>
        private async void NextClicked(object obj)
        {
            if(_LoadNextDevicesHandler == null)
            {
                // When _DeviceIds is null the lifted comparison is false, so no move happens.
                if(_IndexOfDevice < _DeviceIds?.Count - 1)
                {
                    LoadNext();
                }
            }
            else if(_DeviceIds?.Count <= _LoadNextDevicesHandler.TotalDevicesCount)
            {
                // loading next devices necessary
                if(_IndexOfDevice == _DeviceIds?.Count - 1 && _LoadNextDevicesHandler.TotalDevicesCount > _DeviceIds?.Count)
                {
                    // Subscribes before starting the load, so a handler that finishes
                    // synchronously still reaches the callback. The callback unsubscribes itself,
                    // and a second tap during the load subscribes no second time, so each request
                    // moves only one step.
                    _LoadNextDevicesHandler.LoadNextDevicesFinished -= FilteredDevicesHandler_LoadNextDevicesFinished;
                    _LoadNextDevicesHandler.LoadNextDevicesFinished += FilteredDevicesHandler_LoadNextDevicesFinished;
                    _LoadNextDevicesHandler.LoadNextDevices();
                }
                else
                {
                    LoadNext();
                }
            }
        }

        /// <summary>
        /// Completion callback for a handler load: it takes the handler's updated id list before
        /// moving, so the index past the old end becomes reachable, and it unsubscribes so a later
        /// load does not move the page on its own.
        /// </summary>
        private void FilteredDevicesHandler_LoadNextDevicesFinished(object sender, EventArgs e)
        {
            _DeviceIds = _LoadNextDevicesHandler.DeviceIds;

            _LoadNextDevicesHandler.LoadNextDevicesFinished -= FilteredDevicesHandler_LoadNextDevicesFinished;

            LoadNext();
        }

        /// <summary>
        /// Moves one step forward but clamps at the last index, so a call at the end re-shows the
        /// same device. RefreshData reads _DeviceId, so the id is set before the refresh command
        /// runs.
        /// </summary>
        private void LoadNext()
        {
            // go to next device
            _IndexOfDevice = _IndexOfDevice < (_DeviceIds?.Count - 1) ? _IndexOfDevice + 1 : _IndexOfDevice;
            _DeviceId = _IndexOfDevice < _DeviceIds?.Count ? _DeviceIds[_IndexOfDevice] : null;

            RefreshCommand.Execute(null);
        }

        /// <summary>
        /// Steps one device back, clamped at index 0; at index 0 the id does not change and no
        /// refresh is run, so repeated taps at the start cause no reload.
        /// </summary>
        private async void BackClicked(object obj)
        {
            var currentDevicesId = _DeviceId;

            _IndexOfDevice = _IndexOfDevice > 0 ? _IndexOfDevice - 1 : _IndexOfDevice;
            _DeviceId = _DeviceIds[_IndexOfDevice];
            if(_DeviceId != currentDevicesId)
            {
                RefreshCommand.Execute(null);
            }
        }

        public ICommand MachineTappedCommand { get; }
        public ICommand OrderTappedCommand { get; }
        public ICommand InfoTappedCommand { get; }
        public ICommand BackTappedCommand { get; }
        public ICommand NextTappedCommand { get; }
        public ICommand LogbookTappedCommand { get; }


        /// <summary>
        /// Created on first read and then cached, so bindings always get the same command instance;
        /// running it opens the info tab just as InfoTappedCommand does.
        /// </summary>
        public ICommand SwitchToInfoLogCommand
        {
            get { return _SwitchToInfoLogCommand ?? (_SwitchToInfoLogCommand = new Command(ExecuteSwitchToInfoLogCommand)); }
        }
        

        /// <summary>
        /// Same lazy caching as above; running it opens the order tab.
        /// </summary>
        public ICommand SwitchToOrderCommand
        {
            get { return _SwitchToOrderCommand ?? (_SwitchToOrderCommand = new Command(ExecuteSwitchToOrderCommand)); }
        }

        #region Page decoration

        /// <summary>
        /// shows the current machine number
        /// </summary>
        public int MachineNumber
        {
            get => _MachineNumber;
            set
            {
                if (Equals(value, _MachineNumber)) return;
                _MachineNumber = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// shows the amount of machines of this filtered list
        /// </summary>
        public int NumberOfMachines
        {
            get => _NumberOfMachines;
            set
            {
                if (Equals(value, _NumberOfMachines)) return;
                _NumberOfMachines = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Current position inof carouselview
        /// </summary>
        public int CurrentCarouselPosition
        {
            get => _CurrentCarouselPosition;
            set
            {
                if (Equals(value, _CurrentCarouselPosition)) return;
                _CurrentCarouselPosition = value;

                // Indicators and caption colors are updated before this property's own
                // notification, so anything reacting to the position already sees matching tab
                // styling.
                SetTabTextColor(value);

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Indicator under the machine view to show that on this page is actually the machine detailed tab selected
        /// </summary>
        public bool IsMachineIndicator
        {
            get => _IsMachineIndicator;
            set
            {
                if (value == _IsMachineIndicator)
                {
                    return;
                }

                _IsMachineIndicator = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// indctaor under the order view to show that on this page is actually the order detailed tab selected
        /// </summary>
        public bool IsOrderIndicator
        {
            get => _IsOrderIndicator;
            set
            {
                if (value == _IsOrderIndicator)
                {
                    return;
                }

                _IsOrderIndicator = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// indctor under the infolog view to show that on this page is actually the info log detailed tab selected
        /// </summary>
        public bool IsInfoIndicator
        {
            get => _IsInfoIndicator;
            set
            {
                if (value == _IsInfoIndicator)
                {
                    return;
                }

                _IsInfoIndicator = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// saves all detailed views which can be shown in general
        /// </summary>
        public List<SelectedTabDetail> TabDetails
        {
            get => _TabDetails;
            set
            {
                if (Equals(value, _TabDetails)) return;
                _TabDetails = value;
                OnPropertyChanged();
            }
        }


        public Color ColorMachineTabText
        {
            get => _ColorMachineTabText;
            set
            {
                if (value.Equals(_ColorMachineTabText))
                {
                    return;
                }

                _ColorMachineTabText = value;
                OnPropertyChanged();
            }
        }


        public Color ColorOrderTabText
        {
            get => _ColorOrderTabText;
            set
            {
                if (value.Equals(_ColorOrderTabText))
                {
                    return;
                }

                _ColorOrderTabText = value;
                OnPropertyChanged();
            }
        }


        public Color ColorInfoTabText
        {
            get => _ColorInfoTabText;
            set
            {
                if (value.Equals(_ColorInfoTabText))
                {
                    return;
                }

                _ColorInfoTabText = value;
                OnPropertyChanged();
            }
        }
        
        public int NumberOfInfos
        {
            get => _NumberOfInfos;
            set
            {
                if (value == _NumberOfInfos) return;
                _NumberOfInfos = value;
                OnPropertyChanged();
            }
        }

        public MachineViewViewModel MachineViewViewModel { get; set; }

        public OrderViewViewModel OrderViewViewModel { get; set; }
        
        #endregion
        
        #region Functions

        /// <summary>
        /// Set the right indicator under the chosen view to actually indicate in which tab we are right now
        /// </summary>
        /// <param name="currentTab"></param>
        private void SetTabTextColor(int currentTab)
        {
            if (currentTab == 0)
            {
                IsMachineIndicator = true;
                IsOrderIndicator = false;
                IsInfoIndicator = false;

                ColorMachineTabText = _ResourceManager.GetItem<Color>("AppColor");
                ColorOrderTabText = _ResourceManager.GetItem<Color>("TextColorLight");
                ColorInfoTabText = _ResourceManager.GetItem<Color>("TextColorLight");
            }

            if (currentTab == 1)
            {
                IsMachineIndicator = false;
                IsOrderIndicator = true;
                IsInfoIndicator = false;

                ColorMachineTabText = _ResourceManager.GetItem<Color>("TextColorLight");
                ColorOrderTabText = _ResourceManager.GetItem<Color>("AppColor");
                ColorInfoTabText = _ResourceManager.GetItem<Color>("TextColorLight");
            }

            if (currentTab == 2)
            {
                IsMachineIndicator = false;
                IsOrderIndicator = false;
                IsInfoIndicator = true;

                ColorMachineTabText = _ResourceManager.GetItem<Color>("TextColorLight");
                ColorOrderTabText = _ResourceManager.GetItem<Color>("TextColorLight");
                ColorInfoTabText = _ResourceManager.GetItem<Color>("AppColor");
            }
        }

        #endregion

        #region Commands
        
        private void ExecuteSwitchToInfoLogCommand()
        {
            CurrentCarouselPosition = 2;
        }

        private void ExecuteSwitchToOrderCommand()
        {
            CurrentCarouselPosition = 1;
        }

        #endregion

        /// <summary>
        /// The device and its infos are fetched on the calling thread; every bound property is then
        /// set inside BeginInvokeOnMainThread so UI updates happen on the main thread.
        /// </summary>
        protected override void RefreshData()
        {
            var device = _BusinessService.GetDevice(_DeviceId);
            var infos = _BusinessService.GetInfos(_DeviceId, 1, 512);

            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                try
                {
                    // Displays a 1-based number: index 0 shows as machine 1.
                    MachineNumber = _IndexOfDevice + 1;
                    NumberOfInfos = infos.Count;

                    // Child view models are updated only when the fetched device or order
                    // container differs by Equals, which avoids repeated change notifications when
                    // a refresh returns equal data.
                    if (MachineViewViewModel.Device == null || !MachineViewViewModel.Device.Equals(device))
                    {
                        MachineViewViewModel.Update(device);
                    }

                    if (OrderViewViewModel.OrderContainer == null || !OrderViewViewModel.OrderContainer.Equals(device.OrderContainer))
                    {
                        OrderViewViewModel.Update(device.OrderContainer);
                    }

                    // The current info list is read out, handed to DoUpdate by ref together with a
                    // factory for new item view models, and assigned back so the property setter
                    // sees the result.
                    var infoItemTemplateViewModels = InfosViewViewModel.InfoItemTemplateViewModels;
                    UpdateLogic.DoUpdate<InfoItem, InfoItemTemplateViewModel>(infos, ref infoItemTemplateViewModels, CreateInfoItemTemplateViewModel);
                    InfosViewViewModel.InfoItemTemplateViewModels = infoItemTemplateViewModels;
                    
                }
                catch (Exception e)
                {
                    // Errors are only written to the console and not rethrown; the page keeps
                    // whatever values were set before the failure.
                    Console.WriteLine(e);
                }
                finally
                {
                    // Cleared in finally so a failed update still ends the busy state.
                    IsBusy = false;
                }
            });

        }

        /// <summary>
        /// Factory passed to DoUpdate; each new info item view model gets this page's resource
        /// manager.
        /// </summary>
        private InfoItemTemplateViewModel CreateInfoItemTemplateViewModel()
        {
            return new InfoItemTemplateViewModel(_ResourceManager);
        }
    }
}
