/*
 * Drives a bottom navigation bar with three tabs: favorites, groups and all machines. Each tab has
 * an icon property and a color property for views to bind to. A tap returns navigation to its root
 * and reports the chosen tab to the navigation service. The highlight is not set by the tap
 * itself. It changes when the service raises CurrentTabChanged, which calls SetColorTab to give
 * the selected tab its active icon and the app color, while the other two get their inactive icon
 * and the unselected color.
 */
using System.Windows.Input;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.Common;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.Views.Enumeration;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.ViewModel.BottomNavigationBar
{
    public class BottomNavigationBarViewModel : ModelBase
    {
        private readonly INavigationService _NavigationService;
        /// <summary>
        /// Source of the tab colors; icon names come from the application resources instead.
        /// </summary>
        private readonly IResourceManager _ResourceManager;
        public ICommand FavoriteTappedCommand { get; }
        public ICommand GroupsTappedCommand { get; }
        public ICommand AllMachinesTappedCommand { get; }

        public BottomNavigationBarViewModel(INavigationService navigationService, IResourceManager resourceManager)
        {
            _NavigationService = navigationService;
            _ResourceManager = resourceManager;
            // At first no tab is highlighted: all three use the unselected color and inactive icon
            // until the first SetColorTab call.
            FavoriteColor = _ResourceManager.GetItem<Color>("ColorNavigationBarUnselectedItem");
            GroupColor = _ResourceManager.GetItem<Color>("ColorNavigationBarUnselectedItem");
            AllMachineColor = _ResourceManager.GetItem<Color>("ColorNavigationBarUnselectedItem");
            // Icons are read as strings from Application.Current.Resources; the explicit cast
            // throws if a resource holds another type.
            FavoriteImage = (string) Application.Current.Resources["IconFavorite"];
            GroupImage = (string) Application.Current.Resources["IconGroups"];
            AllMachineImage = (string) Application.Current.Resources["IconAllMachines"];
            FavoriteTappedCommand = new SimpleDelegateCommand(FavoriteTapClicked);
            GroupsTappedCommand = new SimpleDelegateCommand(GroupsTapClicked);
            AllMachinesTappedCommand = new SimpleDelegateCommand(AllMachinesTapClicked);
            // Highlight changes arrive through this event or through direct calls to the public
            // SetColorTab.
            _NavigationService.CurrentTabChanged += _navigationService_CurrentTabChanged;
        }

        private string _FavoriteImage;
        private Color _FavoriteColor;
        private string _GroupImage;
        private Color _GroupColor;
        private string _AllMachineImage;
        private Color _AllMachineColor;

        /// <summary>
        /// Each setter raises PropertyChanged on every assignment, even when the value is
        /// unchanged, so SetColorTab notifies all six properties each time.
        /// </summary>
        public string FavoriteImage
        {
            get => _FavoriteImage;
            set
            {
                _FavoriteImage = value;
                OnPropertyChanged(nameof(FavoriteImage));
            }
        }

        public Color FavoriteColor
        {
            get => _FavoriteColor;
            set
            {
                _FavoriteColor = value;
                OnPropertyChanged(nameof(FavoriteColor));
            }
        }

        public string GroupImage
        {
            get => _GroupImage;
            set
            {
                _GroupImage = value;
                OnPropertyChanged(nameof(GroupImage));
            }
        }

        public Color GroupColor
        {
            get => _GroupColor;
            set
            {
                _GroupColor = value;
                OnPropertyChanged(nameof(GroupColor));
            }
        }

        public string AllMachineImage
        {
            get => _AllMachineImage;
            set
            {
                _AllMachineImage = value;
                OnPropertyChanged(nameof(AllMachineImage));
            }
        }

        public Color AllMachineColor
        {
            get => _AllMachineColor;
            set
            {
                _AllMachineColor = value;
                OnPropertyChanged(nameof(AllMachineColor));
            }
        }

        /// <summary>
        /// Each handled tab sets all six properties, so no earlier highlight is left behind; any
        /// other SelectedTabItem value changes nothing.
        /// </summary>
        public void SetColorTab(SelectedTabItem selectedTab)
        {
            if (selectedTab == SelectedTabItem.Favorites)
            {
                // The chosen tab gets its active icon and AppColor, and the other two get their
                // plain icon and the unselected color.
                FavoriteImage = (string) Application.Current.Resources["IconFavoriteActive"];
                GroupImage = (string) Application.Current.Resources["IconGroups"];
                AllMachineImage = (string) Application.Current.Resources["IconAllMachines"];
                FavoriteColor = _ResourceManager.GetItem<Color>("AppColor");
                GroupColor = _ResourceManager.GetItem<Color>("ColorNavigationBarUnselectedItem");
                AllMachineColor = _ResourceManager.GetItem<Color>("ColorNavigationBarUnselectedItem");
            }
            else if (SelectedTabItem.AllGroups == selectedTab)
            {
                FavoriteImage = (string) Application.Current.Resources["IconFavorite"];
                GroupImage = (string) Application.Current.Resources["IconGroupsActive"];
                AllMachineImage = (string) Application.Current.Resources["IconAllMachines"];
                FavoriteColor = _ResourceManager.GetItem<Color>("ColorNavigationBarUnselectedItem");
                GroupColor = _ResourceManager.GetItem<Color>("AppColor");
                AllMachineColor = _ResourceManager.GetItem<Color>("ColorNavigationBarUnselectedItem");
            }
            else if (SelectedTabItem.AllMachines == selectedTab)
            {
                FavoriteImage = (string) Application.Current.Resources["IconFavorite"];
                GroupImage = (string) Application.Current.Resources["IconGroups"];
                AllMachineImage = (string) Application.Current.Resources["IconAllMachinesActive"];
                FavoriteColor = _ResourceManager.GetItem<Color>("ColorNavigationBarUnselectedItem");
                GroupColor = _ResourceManager.GetItem<Color>("ColorNavigationBarUnselectedItem");
                AllMachineColor = _ResourceManager.GetItem<Color>("AppColor");
            }
        }

        /// <summary>
        /// Pops to the root page first, then tells the service which tab's page to show. The colors
        /// are not changed here; they change when the service raises CurrentTabChanged.
        /// </summary>
        private void FavoriteTapClicked(object obj)
        {
            _NavigationService.NavigateToRoot();
            _NavigationService.BottomControlDetailPageChanged(SelectedTabItem.Favorites);
        }

        private void GroupsTapClicked(object obj)
        {
            _NavigationService.NavigateToRoot();
            _NavigationService.BottomControlDetailPageChanged(SelectedTabItem.AllGroups);
        }

        private void AllMachinesTapClicked(object obj)
        {
            _NavigationService.NavigateToRoot();
            _NavigationService.BottomControlDetailPageChanged(SelectedTabItem.AllMachines);
        }

        /// <summary>
        /// Passes the tab reported by the navigation service to SetColorTab.
        /// </summary>
        private void _navigationService_CurrentTabChanged(object sender, SelectedTabItem e)
        {
            SetColorTab(e);
        }
    }
}
