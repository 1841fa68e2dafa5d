/*
 * Shows the all-machine view model's content and, when the user swipes down while the collection
 * view is at its top, runs the view model's refresh command with a forced restart.
 */
using System.Diagnostics.CodeAnalysis;

using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.App.Shopfloor.ViewModel.MainTab;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.MainTab
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllMachineView : ContentView
    {
        private AllMachineViewModel _AllMachineViewModel;

        public AllMachineView(AllMachineViewModel bindingContext)
        {
            InitializeComponent();

            _AllMachineViewModel = bindingContext;
            Content.BindingContext = _AllMachineViewModel;
        }

        void OnSwipedToBottom(object sender, System.EventArgs e)
        {
            // Swipes made while the list is scrolled away from its top do nothing.
            if (_BrarelioCollectionView.OnTopScrollPosition)
            {
                _AllMachineViewModel.RefreshCommand.Execute(RefreshType.ForceRestart);
            }
        }
    }
}
