/*
 * Provides a bottom navigation bar view whose instances all bind to a single lazily created view
 * model, built from the navigation and resource services.
 */
using System.Diagnostics.CodeAnalysis;
using Brarelio.App.Shopfloor.Common.Dependency;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.ViewModel.BottomNavigationBar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.BottomNavigationBar
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomNavigationBar : ContentView
    {
        /// <summary>
        /// Static, so every bar in the process shares one view model and its state.
        /// </summary>
        static BottomNavigationBarViewModel _BottomNavigationBarViewModel;

        public BottomNavigationBar()
        {
            InitializeComponent();

            // Only the first constructed bar creates the view model; later bars reuse it.
            if (_BottomNavigationBarViewModel == null)
            {
                // An IDependencyService must already be registered with Xamarin.Forms, because the
                // result of DependencyService.Get is dereferenced directly.
                _BottomNavigationBarViewModel = new BottomNavigationBarViewModel(Xamarin.Forms.DependencyService.Get<IDependencyService>().Get<INavigationService>(),
                                                                                 Xamarin.Forms.DependencyService.Get<IDependencyService>().Get<Resource.IResourceManager>());
            }

            // Runs after InitializeComponent, so the XAML bindings resolve against the shared view
            // model.
            BindingContext = _BottomNavigationBarViewModel;
        }
    }
}
