/*
 * Builds in code the row template for a list of notification settings, pairing a label bound to
 * LocalizedValue with a switch bound to IsToggled. Styles and colors are found by key, with page
 * resources taking precedence over application resources. A missing key leaves the control's
 * default look in place.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.Settings
{
    public partial class PushNotificationPage : ContentPage
    {
        public PushNotificationPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateNotificationItemTemplate()
        {
            // The factory runs once for each displayed item, so every row gets its own label and
            // switch.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 7, 0, 7)
                };

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Style = FindResource("LabelStandardXLargeRegularStyle") as Style
                };
                label.SetBinding(Label.TextProperty, new Binding("LocalizedValue"));
                layout.Children.Add(label);

                var toggle = new Switch
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    VerticalOptions = LayoutOptions.End
                };
                // IsToggled binds two-way by default, so flipping the switch writes back to the
                // item.
                toggle.SetBinding(Switch.IsToggledProperty, new Binding("IsToggled"));
                // The type pattern also skips a null or non-Color resource.
                if (FindResource("AppColor") is Color onColor)
                {
                    toggle.OnColor = onColor;
                }
                layout.Children.Add(toggle);

                return layout;
            });
        }

        private object FindResource(string key)
        {
            // A page key hides an application key of the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
