/*
 * Shows favorites content bound to the view model it is given, and turns a swipe toward the bottom
 * into a refresh.
 */
using System;
using Brarelio.App.Shopfloor.Controls;
using Brarelio.App.Shopfloor.ViewModel.MainTab;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.MainTab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class FavoriteView : ContentView
    {
        private FavoriteViewModel _FavoriteViewModel;

        public FavoriteView(FavoriteViewModel bindingContext)
        {
            InitializeComponent();

            _FavoriteViewModel = bindingContext;
            // The view model is set on Content rather than on the view itself.
            Content.BindingContext = _FavoriteViewModel;
        }

        private void OnSwipedToBottom(object sender, System.EventArgs e)
        {
            // Refresh runs only when the scroll view reports its top position, so swipes mid-list
            // are ignored.
            if (_BrarelioScrollView.OnTopScrollPosition)
            {
                _FavoriteViewModel.RefreshCommand.Execute(true);
            }
        }
    }
}
