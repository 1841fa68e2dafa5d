/*
 * Hosts a Xamarin.Forms page whose constructor passes every injected service straight into a new
 * LanguagePageViewModel, which becomes the binding context. The page keeps no references to those
 * services itself. Its only other logic makes Switch controls that share a parent Grid act like
 * radio buttons. Turning one on turns its on siblings off, and turning the last on switch off
 * turns it straight back on.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Settings;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Brarelio.Common.App.Themes.Abstractions.Environment;
using Brarelio.App.Shopfloor.Notification;
using Brarelio.Common.App.Login.SecureStorage;
using Brarelio.App.Shopfloor.ViewModel.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brarelio.App.Shopfloor.Localization;

namespace Brarelio.App.Shopfloor.Views.Settings
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LanguagePage : ContentPage
    {
        public LanguagePage(INavigationService navigationService,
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
          ISecureStorageHandler secureStorageHandler)
        {
            // Builds the XAML-declared elements, so the bindings they declare resolve against the
            // view model assigned next.
            InitializeComponent();
            BindingContext = new LanguagePageViewModel(navigationService,
                businessService,
                settingsService,
                favoriteSettingService,
                deviceWrapper,
                dialogService,
                resourceManager,
                loginManager,
                endPointManager,
                themeManager,
                environment,
                pushNotificationService,
                sharedDataPlatform,
                secureStorageHandler);
        }

        /// <summary>
        /// Event handler for radio switch
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">event arguments</param>
        private void _SwitchRadio_OnToggled(object sender, ToggledEventArgs e)
        {
            // Senders that are not a Switch are ignored, so the handler does nothing for them.
            var theSwitch = sender as Switch;
            if (theSwitch != null)
            {
                // Only switches placed directly in a Grid are grouped, and the group is that
                // Grid's other children.
                var parentLayout = theSwitch.Parent as Grid;
                if (parentLayout != null)
                {
                    // The exact type check leaves out subclasses of Switch and every non-Switch
                    // child, and the sender is excluded so it is never turned off by its own
                    // event.
                    var switchList = parentLayout.Children.Where(x => x.GetType() == typeof(Switch) && x != theSwitch).ToList();
                    if (e.Value)
                    {
                        foreach (var switchItem in switchList)
                        {
                            var @switch = switchItem as Switch;
                            if (@switch != null && @switch.IsToggled)
                            {
                                // Turning a sibling off fires its Toggled event; if that is wired
                                // here it takes the else branch, finds the sender on and changes
                                // nothing.
                                @switch.IsToggled = false;
                            }
                        }
                    }
                    else
                    {
                        var isAnyToggled = false;
                        foreach (var switchItem in switchList)
                        {
                            var @switch = switchItem as Switch;
                            if (@switch != null && @switch.IsToggled)
                            {
                                isAnyToggled = true;
                            }
                        }
                        if (!isAnyToggled)
                        {
                            // Example: with A, B and C where only A is on, turning A off finds no
                            // sibling on, so A is switched back on and the group never ends up all
                            // off.
                            theSwitch.IsToggled = true;
                        }
                    }
                }
            }
        }
    }
}
