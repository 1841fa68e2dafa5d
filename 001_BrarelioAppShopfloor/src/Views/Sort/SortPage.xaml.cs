/*
 * Sets up the sort page by binding a SortPageViewModel built from the given settings service, and
 * makes the Switch controls sharing a Grid act as a radio group. Turning one switch on turns off
 * its Grid siblings, and turning off the only switch that is on switches it back on.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarelio.App.Shopfloor.ViewModel.Sort;
using Brarelio.Common.App.Login.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.Sort
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SortPage
    {
        public SortPage(SettingsService settingsService)
        {
            InitializeComponent();

            BindingContext = new SortPageViewModel(settingsService);
        }

        private void _SwitchRadio_OnToggled(object sender, ToggledEventArgs e)
        {
            Switch theSwitch = sender as Switch;
            if (theSwitch != null)
            {
                var grid = theSwitch.Parent as Grid;
                if (grid != null)
                {
                    // Siblings are the Switch children of the same Grid, excluding the sender.
                    var switchList = grid.Children.Where(x => x.GetType() == typeof(Switch) && x != theSwitch).ToList();

                    if (e.Value == true) //If it has been toggled ON
                    {
                        foreach (var child in switchList)
                        {
                            Switch toggledSwitch = child as Switch;
                            if (toggledSwitch != null && toggledSwitch.IsToggled == true)
                            {
                                // If this sibling also uses this handler, the change re-enters it
                                // with a false value, and it stays off because the sender is now
                                // on.
                                toggledSwitch.IsToggled = false;
                            }
                        }
                    }
                    else
                    {
                        bool isAnyToggled = false;
                        foreach (var child in switchList)
                        {
                            Switch toggledSwitch = child as Switch;
                            if (toggledSwitch != null && toggledSwitch.IsToggled == true)
                            {
                                isAnyToggled = true;
                            }
                        }
                        // With no sibling on, the sender is turned back on, so one choice always
                        // stays selected.
                        if (isAnyToggled == false)
                        {
                            theSwitch.IsToggled = true;
                        }
                    }
                }
            }
        }
    }
}
