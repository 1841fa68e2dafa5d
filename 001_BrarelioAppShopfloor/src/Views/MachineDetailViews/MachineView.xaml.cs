/*
 * Shows machine details bound to the given view model, and reloads that model's data when the user
 * swipes down while the scroll view sits at its top.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Brarelio.App.Shopfloor.Views.MachineDetailViews
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [ExcludeFromCodeCoverage]
    public partial class MachineView : Xamarin.Forms.ContentView
    {
        public MachineView(Brarelio.App.Shopfloor.ViewModel.MachineDetailTab.MachineDetailPageViewModel bindingContext)
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates _InfoIcons.
            Xamarin.Forms.BindableLayout.SetItemTemplate(_InfoIcons, CreateMachineImageTemplate());
            if(Content != null)
            {
                // The binding context goes on Content, not on this view; with no Content nothing
                // is bound.
                Content.BindingContext = bindingContext;
            }
        }

        void OnSwipedToBottom(object sender, EventArgs e)
        {
            // Refresh only at the top position, so ordinary scrolling gestures don't trigger
            // reloads.
            if (_BrarelioScrollView.OnTopScrollPosition)
            {
                (Content.BindingContext as Brarelio.App.Shopfloor.ViewModel.MachineDetailTab.MachineDetailPageViewModel)?.RefreshCommand.Execute(true);
            }
        }
    }
}
