/*
 * Builds a data template that shows each bound item as a 30-unit-high image taken from the item's
 * Source property.
 */
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.Views.MachineDetailViews
{
    public partial class MachineView : ContentView
    {
        private static DataTemplate CreateMachineImageTemplate()
        {
            return new DataTemplate(() =>
            {
                Image image = new Image { Margin = new Thickness(5), HeightRequest = 30 };
                // The path resolves against each item's BindingContext.
                image.SetBinding(Image.SourceProperty, new Binding("Source"));
                return image;
            });
        }
    }
}
