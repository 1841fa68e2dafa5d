/*
 * Presents one machine, held as a DeviceItem, as a list tile: an OEE-based progress color, order
 * progress as a percentage, the production state name, info-count circle colors and a favorite
 * toggle. Update copies changed fields from an incoming DeviceItem onto the held one and raises
 * only the derived properties that depend on them. Colors are looked up through IResourceManager
 * on every read. The favorite state is kept in IFavoriteSettingService, keyed by the item's Id,
 * rather than in the item, so IsFavorite and ImageFavorite are raised again on every update. A
 * theme-change subscription raises the theme-dependent colors again.
 */
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.Common;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Localization;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.Base;
using System.Windows.Input;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.ViewModel.ItemTemplates
{
    public class MachineItemViewModel : ModelBase, IUpdateable
    {
        private readonly IFavoriteSettingService _FavoriteSettingService = default;
        private readonly IDialogService _DialogService = default;
        private readonly IResourceManager _ResourceManager = default;
        private readonly IThemeManager _ThemeManager = default;
        /// <summary>
        /// Starts as an empty DeviceItem rather than null.
        /// </summary>
        private UpdateModelBase _Item = new DeviceItem();

        public MachineItemViewModel(IFavoriteSettingService favoriteSettingService, IDialogService dialogService, IResourceManager resourceManager, IThemeManager themeManager)
        {
            // The command is created before the services are assigned; FavoriteButtonClicked uses
            // them only when the command is invoked.
            BtFavoriteClickedCommand = new SimpleDelegateCommand(FavoriteButtonClicked);
            
            _FavoriteSettingService = favoriteSettingService;
            _DialogService = dialogService;
            _ResourceManager = resourceManager;
            
            _ThemeManager = themeManager;
            // From here on, each theme change makes bindings read the four colors raised in the
            // handler again.
            _ThemeManager.ThemeChanged += ThemeManager_ThemeChanged;
        }
        
        private void ThemeManager_ThemeChanged(object sender, ThemeChangedEventArgs themeChangedEventArgs)
        {
            OnPropertyChanged(nameof(TextProgressColor));
            OnPropertyChanged(nameof(ProgressColorBackground));
            OnPropertyChanged(nameof(ColorInfoCircleBackgroundColor));
            OnPropertyChanged(nameof(ColorInfoCircleTextColor));
        }
        
        public ICommand BtFavoriteClickedCommand { get; }

        public DeviceItem DeviceItem => _Item as DeviceItem;

        public UpdateModelBase Item
        {
            get => _Item;
            set
            {
                // Reference comparison. The setter raises Item and DeviceItem but none of the
                // properties derived from the item.
                if (value == _Item)
                    return;

                _Item = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DeviceItem));
            }
        }

        public Color ProgressColor
        {
            get
            {
                // Three bands by OeeCorrected: at or above the top-middle limit gives the top
                // color, at or below the low-middle limit gives the low color, and anything in
                // between gives the middle color. The top check runs first.
                if (DeviceItem.OeeCorrected >= Constants.CIRCULAR_PROGRESS_COLOR_TOP_MIDDLE_LIMIT)
                    return _ResourceManager.GetItem<Color>(nameof(ResourceKeys.ProgressColorTopValue));
                if (DeviceItem.OeeCorrected <= Constants.CIRCULAR_PROGRESS_COLOR_LOW_MIDDLE_LIMIT)
                    return _ResourceManager.GetItem<Color>(nameof(ResourceKeys.ProgressColorLowValue));
                return _ResourceManager.GetItem<Color>(nameof(ResourceKeys.ProgressColorMiddleValue));
            }
        }
        
        /// <summary>
        /// Looked up by a literal key rather than a ResourceKeys name.
        /// </summary>
        public Color TextProgressColor => _ResourceManager.GetItem<Color>("TextColorStandard");

        public Color ProgressColorBackground => _ResourceManager.GetItem<Color>(nameof(ResourceKeys.BackgroundColorCircularProgressbar));
        
        public string ProductionStateName => ResourceHelper.GetProductionStateNameById(DeviceItem.ProductionStateId, DeviceItem.ProductionStateName);
        
        public double ProductionProgress
        {
            get
            {
                // A zero target gives 0 instead of dividing by zero.
                if (DeviceItem.TargetQuantity.Equals(0)) return 0;
                // Percent of the target reached, then clamped to 0..100. For example, 250 of 200
                // comes out above 100 and is cut to 100.
                var result = (DeviceItem.Quantity / DeviceItem.TargetQuantity) * 100;
                if (result > 100)
                    result = 100;
                if (result < 0)
                    result = 0;
                return result;
            }
        }

        public Color ColorInfoCircleBackgroundColor
        {
            get
            {
                // With at least one info, the colors swap: the circle is filled with a light text
                // color and its text uses the item background color. With no infos it shows the
                // inactive look.
                if (DeviceItem.NumberOfInfos > 0)
                {
                    return _ResourceManager.GetItem<Color>("TextColorLight2");
                }
                return _ResourceManager.GetItem<Color>(nameof(ResourceKeys.CollectionViewItemColor));
            }
        }
        
        public Color ColorInfoCircleTextColor
        {
            get
            {
                if (DeviceItem.NumberOfInfos > 0)
                {
                    return _ResourceManager.GetItem<Color>(nameof(ResourceKeys.CollectionViewItemColor));
                }
                return _ResourceManager.GetItem<Color>(nameof(ResourceKeys.TextColorInfoCircleInactive));
            }
        }
        
        public bool IsFavorite
        {
            // Read from the favorite service on every get, so nothing is cached here.
            get => _FavoriteSettingService.IsFavoriteDevice(Item.Id);
            set
            {
                // UpdateDeviceId returns false when it refuses the change, and the alert then
                // names the maximum number of favorites as the reason.
                if (!_FavoriteSettingService.UpdateDeviceId(Item.Id, value))
                {
                    _DialogService.ShowAlertAsync(AppResources.YOU_REACHED_THE_MAX_NUMBER_OF_FAVORITES, AppResources.MAXIMUM_OF_FAVORITES, AppResources.OK);
                }

                // Raised whether or not the update succeeded, so after a refused change the view
                // reads the unchanged stored state again.
                OnPropertyChanged();
                OnPropertyChanged(nameof(ImageFavorite));
            }
        }
            
        public string ImageFavorite
        {
            get
            {
                // The icon strings come straight from the application resources, not from
                // IResourceManager.
                if (IsFavorite)
                    return (string)Application.Current.Resources[nameof(ResourceKeys.IconFavoriteActive)];

                return (string)Application.Current.Resources[nameof(ResourceKeys.IconFavorite)];
            }
        }

        public void Update(UpdateModelBase item)
        {
            if (!(item is DeviceItem details)) return;
            // Assigned to the field directly, so no Item or DeviceItem change is raised.
            if (_Item == null)
                _Item = new DeviceItem();
            // Id is copied unconditionally.
            DeviceItem.Id = details.Id;
            if (DeviceItem.Name != details.Name)
                DeviceItem.Name = details.Name;
            // Name, GroupNames and ProductionStateColor are copied without raising any view-model
            // property.
            if (DeviceItem.GroupNames != details.GroupNames)
                DeviceItem.GroupNames = details.GroupNames;
            if (DeviceItem.Oee != details.Oee)
            {
                DeviceItem.Oee = details.Oee;
                // An OEE change raises only ProgressColor.
                OnPropertyChanged(nameof(ProgressColor));
            }

            // The displayed state name is looked up by id, with the raw name as fallback, so a
            // change of either raises it.
            if (DeviceItem.ProductionStateName != details.ProductionStateName)
            {
                DeviceItem.ProductionStateName = details.ProductionStateName;
                // ProductionStateName is raised twice when both the name and the id change.
                OnPropertyChanged(nameof(ProductionStateName));
            }
            if (DeviceItem.ProductionStateId != details.ProductionStateId)
            {
                DeviceItem.ProductionStateId = details.ProductionStateId;
                OnPropertyChanged(nameof(ProductionStateName));
            }

            if (DeviceItem.ProductionStateColor != details.ProductionStateColor)
                DeviceItem.ProductionStateColor = details.ProductionStateColor;
            if (!DeviceItem.TargetQuantity.Equals(details.TargetQuantity))
            {
                DeviceItem.TargetQuantity = details.TargetQuantity;
                // Quantity and target both feed ProductionProgress, so a change to either raises
                // it, and it is raised twice when both change.
                OnPropertyChanged(nameof(ProductionProgress));
            }

            if (!DeviceItem.Quantity.Equals(details.Quantity))
            {
                DeviceItem.Quantity = details.Quantity;
                OnPropertyChanged(nameof(ProductionProgress));
            }

            if (DeviceItem.NumberOfInfos != details.NumberOfInfos)
            {
                DeviceItem.NumberOfInfos = details.NumberOfInfos;
                OnPropertyChanged(nameof(ColorInfoCircleTextColor));
                OnPropertyChanged(nameof(ColorInfoCircleBackgroundColor));
            }

            // Raised on every update because the favorite state lives in the favorite service and
            // is not compared here.
            OnPropertyChanged(nameof(IsFavorite));
            OnPropertyChanged(nameof(ImageFavorite));
        }

        private void FavoriteButtonClicked(object obj)
        {
            // Toggles through the IsFavorite setter, so the service update, the possible alert and
            // the notifications all run.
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
}
