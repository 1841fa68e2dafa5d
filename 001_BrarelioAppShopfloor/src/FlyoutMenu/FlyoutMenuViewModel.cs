/*
 * View model for the flyout menu shell. On construction it creates the main tabbed detail page. It
 * offers four menu entries and turns a selected entry into navigation, opening the help address or
 * logging out. Services injected through the constructor are passed on as argument arrays to the
 * pages it opens. Username, its three-letter short form and SiteId are read through from the
 * endpoint manager.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Localization;
using Brarelio.App.Shopfloor.Notification;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.Views.MainTab;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.SecureStorage;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Brarelio.Common.App.Themes.Abstractions.Environment;
using Xamarin.Forms;


namespace Brarelio.App.Shopfloor.FlyoutMenu
{
	/// <summary>
	/// One flyout entry; Id holds a MenuPageMenuItem value cast to int, and TargetType defaults to
	/// MainTabbedPage.
	/// </summary>
	public class FlyoutMenuPageMenuItem
	{
		public FlyoutMenuPageMenuItem()
		{
			TargetType = typeof(MainTabbedPage);
		}
		public int Id { get; set; }
		public string Title { get; set; }
		public Type TargetType { get; set; }
		public string Icon { get; set; }
	}

	public class FlyoutMenuViewModel : ModelBase
	{
		// Services
		private readonly INavigationService _NavigationService;
		private readonly IBusinessService _BusinessService;
		private readonly ISettingsService _SettingsService;
		private readonly IFavoriteSettingService _FavoriteSettingService;
		private readonly ILoginManager _LoginManager;
		private readonly IDeviceWrapper _DeviceWrapper;
		private readonly IResourceManager _ResourceManager;
		private readonly IEndPointManager _EndPointManager;
		private readonly IDialogService _DialogService;
		private readonly IThemeManager _ThemeManager;
		private readonly IEnvironment _Environment;
		private readonly IPushNotificationService _PushNotificationService;
		private readonly ISharedDataPlatform _SharedDataPlatform;
		private readonly ISecureStorageHandler _SecureStorageHandler;

		// Private fields
		private FlyoutMenuPageMenuItem _SelectedItem;
		private bool _IsFlyoutPresented;
		private Page _DetailPage;

		/// <summary>
		/// Stores every service and sets DetailPage to the root page that the navigation service
		/// creates from the name MainTabbedPage and a nine-element service array. The navigation
		/// service receives that array's order and contents as given, so any edit must stay in step
		/// with what it expects.
		/// </summary>
		public FlyoutMenuViewModel(
			INavigationService navigationService,
			IBusinessService businessService,
			ISettingsService settingsService,
			IFavoriteSettingService favoriteSettingService,
			IDeviceWrapper deviceWrapper,
			IDialogService dialogService,
			IResourceManager resourceManager,
			ILoginManager loginManager,
			IEndPointManager endPointManager,
			IThemeManager themeManager,
			IEnvironment environment,
			IPushNotificationService pushNotificationService,
			ISharedDataPlatform sharedDataPlatform,
			ISecureStorageHandler secureStorageHandler
		)
		{
			_NavigationService = navigationService;
			_BusinessService = businessService;
			_SettingsService = settingsService;
			_FavoriteSettingService = favoriteSettingService;
			_LoginManager = loginManager;
			_DeviceWrapper = deviceWrapper;
			_ResourceManager = resourceManager;
			_EndPointManager = endPointManager;
			_DialogService = dialogService;
			_ThemeManager = themeManager;
			_Environment = environment;
			_PushNotificationService = pushNotificationService;
			_SharedDataPlatform = sharedDataPlatform;
			_SecureStorageHandler = secureStorageHandler;
			DetailPage = navigationService.SetNavigationRootPage(nameof(MainTabbedPage), new object[] { navigationService, _BusinessService, _SettingsService, _FavoriteSettingService, _DeviceWrapper, _DialogService, _ResourceManager, _LoginManager, themeManager });
		}

		/// <summary>
		/// Builds a new collection of new items on every read, taking titles from AppResources and
		/// icon names from the application resources. Because the items are fresh instances,
		/// SelectedItem comparisons against items from an earlier read do not match by reference.
		/// </summary>
		public ObservableCollection<FlyoutMenuPageMenuItem> MenuItems => new ObservableCollection<FlyoutMenuPageMenuItem>
		{
			new FlyoutMenuPageMenuItem
			{
				Id = (int)MenuPageMenuItem.Settings,
				Title = AppResources.SETTINGS,
				Icon = (string) Application.Current.Resources["IconSettings"]
			},
			new FlyoutMenuPageMenuItem
			{
				Id = (int)MenuPageMenuItem.Info,
				Title = AppResources.INFO,
				Icon = (string) Application.Current.Resources["IconInfo"]
			},
			new FlyoutMenuPageMenuItem
			{
				Id = (int)MenuPageMenuItem.Help,
				Title = AppResources.HELP,
				Icon = (string) Application.Current.Resources["IconHelp"]
			},
			new FlyoutMenuPageMenuItem
			{
				Id = (int)MenuPageMenuItem.Logout,
				Title = AppResources.LOGOUT,
				Icon = (string) Application.Current.Resources["IconLogout"]
			}
		};

		public Page DetailPage
		{
			get => _DetailPage;
			set
			{
				if (Equals(value, _DetailPage))
				{
					return;
				}

				_DetailPage = value;
				OnPropertyChanged(nameof(DetailPage));
			}
		}

		public bool IsFlyoutPresented
		{
			get => _IsFlyoutPresented;
			set
			{
				if (value == _IsFlyoutPresented)
				{
					return;
				}

				_IsFlyoutPresented = value;
				OnPropertyChanged(nameof(IsFlyoutPresented));
			}
		}

		/// <summary>
		/// Selecting an entry acts on its Id, then sets SelectedItem back to null and closes the
		/// flyout, so the same entry can be chosen again. The nested null assignment notifies but
		/// stops at the null check, so it does not loop. Settings gets all fourteen services and
		/// Info gets two. Help opens an external URI and Logout calls LogoutApp. The NavigateAsync
		/// calls are not awaited, so the setter returns before navigation completes.
		/// </summary>
		public FlyoutMenuPageMenuItem SelectedItem
		{
			get => _SelectedItem;
			set
			{
				if (Equals(value, _SelectedItem))
				{
					return;
				}

				_SelectedItem = value;
				OnPropertyChanged(nameof(SelectedItem));
				if (value != null)
				{
					if(value.Id == (int)MenuPageMenuItem.Settings)
					{
						_NavigationService.NavigateAsync("SettingsPage", new object[] { _NavigationService, _BusinessService, _SettingsService, _FavoriteSettingService, _DeviceWrapper, _DialogService, _ResourceManager, _LoginManager, _EndPointManager, _ThemeManager, _Environment, _PushNotificationService, _SharedDataPlatform, _SecureStorageHandler }, true);
					}
					else if(value.Id == (int)MenuPageMenuItem.Info)
					{
						_NavigationService.NavigateAsync("InfoPage", new object[] { _NavigationService, _DeviceWrapper }, true);
					} 
					else if(value.Id == (int)MenuPageMenuItem.Help)
					{
						_DeviceWrapper.OpenUri("https://help.example");
					} 
					else if(value.Id == (int)MenuPageMenuItem.Logout)
					{
						_LoginManager.LogoutApp();
					}
					SelectedItem = null;
					IsFlyoutPresented = false;
				}
			}
		}

		/// <summary>
		/// Read through on every access; no change notification is raised when it changes.
		/// </summary>
		public string Username => _EndPointManager.Username;
		/// <summary>
		/// First three characters of Username, so 'abcdef' gives 'abc'; names shorter than three
		/// characters and null are returned unchanged.
		/// </summary>
		public string UsernameShort
		{
			get 
			{
				if(Username != null && Username.Length >= 3)
                {
					return Username.Substring(0, 3);
                }
				return Username;
			}
		}
		public string SiteId => _EndPointManager.SiteId;
	}
}
