using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.MachineDetailViews
{
    public partial class OrderView : ContentView
    {
        /// <summary>
        /// Code-behind for the order tab; layout comes from the compiled XAML.
        /// </summary>
        public OrderView()
        {
            // Builds the XAML tree, including the _BrarelioScrollView field.
            InitializeComponent();
        }
    }
}
