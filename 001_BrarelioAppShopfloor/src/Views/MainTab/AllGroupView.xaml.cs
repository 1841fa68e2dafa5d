/*
 * Hosts the all-group content with a view model passed in, and turns a downward swipe at the top
 * of the collection into a forced-restart refresh.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.App.Shopfloor.ViewModel.MainTab;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.MainTab
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllGroupView : ContentView
    {
        private AllGroupViewModel _AllGroupViewModel;
        
        public AllGroupView(AllGroupViewModel bindingContext)
        {
            InitializeComponent();
            _AllGroupViewModel = bindingContext;
            // The model is set on the inner content, not on this view itself.
            Content.BindingContext = _AllGroupViewModel;
        }

        private void OnSwipedToBottom(object sender, EventArgs e)
        {
            // Refresh runs only when the list is at its top, so a swipe made further down does
            // nothing here.
            if (_BrarelioCollectionView.OnTopScrollPosition)
            {
                _AllGroupViewModel.RefreshCommand.Execute(RefreshType.ForceRestart);
            }
        }
    }
}
