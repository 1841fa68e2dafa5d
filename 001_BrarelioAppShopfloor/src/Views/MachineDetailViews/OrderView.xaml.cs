/*
 * Passes the machine detail view model to the inner content and, on a swipe toward the bottom
 * while the scroll view reports its top position, runs the view model's refresh command with true.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarelio.App.Shopfloor.ViewModel.MachineDetailTab;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.MachineDetailViews
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderView : ContentView
    {
        public OrderView(MachineDetailPageViewModel bindingContext)
        {
            InitializeComponent();
            // If the XAML yields no content, no binding context is set.
            if (Content != null)
            {
                Content.BindingContext = bindingContext;
            }   
        }

        private void OnSwipedToBottom(object sender, EventArgs e)
        {
            // Swipes anywhere else in the scroll are ignored; a binding context that is not this
            // view model also skips the refresh.
            if (_BrarelioScrollView.OnTopScrollPosition)
            {
                (Content.BindingContext as MachineDetailPageViewModel)?.RefreshCommand.Execute(true);
            }
        }
    }
}
