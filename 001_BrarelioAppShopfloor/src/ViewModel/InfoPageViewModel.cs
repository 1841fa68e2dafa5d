/*
 * Backs the info screen. It reads the app version and build once, at construction. It exposes two
 * commands that open a web page chosen by the device culture, and one that navigates inside the
 * app.
 */
using System.Windows.Input;
using Brarelio.App.Shopfloor.Common;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;

namespace Brarelio.App.Shopfloor.ViewModel
{
    public class InfoPageViewModel
    {
        private readonly INavigationService _NavigationService;
        private readonly IDeviceWrapper _DeviceWrapper;
    
        public InfoPageViewModel(INavigationService navigationService, IDeviceWrapper deviceWrapper)
        {
            _NavigationService = navigationService;
            _DeviceWrapper = deviceWrapper;

            // The handlers ignore their command parameter, so the view can bind these commands
            // without passing one.
            PrivacyCommand = new SimpleDelegateCommand(PrivacyTapped);
            TermsOfUseCommand = new SimpleDelegateCommand(TermsOfUseTapped);
            ThirdPartiesCommand = new SimpleDelegateCommand(ThirdPartiesTapped);

            // Read only here; AppVersion and BuildVersion have setters, but nothing in this class
            // refreshes them.
            AppVersion = _DeviceWrapper.GetCurrentAppVersion();
            BuildVersion = _DeviceWrapper.GetCurrentAppBuild();
        }

        public ICommand PrivacyCommand { get; }

        public ICommand TermsOfUseCommand { get; }

        public ICommand ThirdPartiesCommand { get; }

        public string AppVersion { get; set; }

        public string BuildVersion { get; set; }

        private void PrivacyTapped(object obj)
        {
            // Only an exact "de" result selects the German page; any other value falls back to the
            // English one.
            if (_DeviceWrapper.GetCurrentCulture() == "de")            
                _DeviceWrapper.OpenUri("https://www.vendor.example/datenschutzerklaerung/");            
            else            
                _DeviceWrapper.OpenUri("https://www.vendor.example/en/data-protection-statement/");
        }

        private void TermsOfUseTapped(object obj)
        {
            if (_DeviceWrapper.GetCurrentCulture() == "de")
                _DeviceWrapper.OpenUri("https://www.vendor.example/agb/");
            else
                _DeviceWrapper.OpenUri("https://www.vendor.example/en/gbt/");
        }

        private void ThirdPartiesTapped(object obj)
        {
            // The returned task is discarded, so the handler returns at once and nothing here
            // observes a failed navigation.
            _ = _NavigationService.NavigateAsync("ThirdPartiesPage", null, true);
        }
    }
}
