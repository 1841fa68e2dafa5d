/*
 * Picks the template for each main tab and builds the view behind it. OnSelectTemplate stores the
 * selected tab and the container's MainTabbedPageViewModel in fields, then returns that tab's
 * template, creating one around GetView if none was set. GetView reads those fields when content
 * is created, so it builds the view for the tab selected last. On Android each tab's view is kept
 * and reused.
 */
using Brarelio.App.Shopfloor.Views.Enumeration;
using Brarelio.App.Shopfloor.ViewModel.MainTab;

using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.Views.MainTab
{
    public class MainTabbedPageDataTemplateSelector : DataTemplateSelector
    {
        private FavoriteView _FavoriteView;
        private AllGroupView _AllGroupView;
        private AllMachineView _AllMachineView;
        /// <summary>
        /// Written by OnSelectTemplate and read later by GetView, so both rely on this shared
        /// value.
        /// </summary>
        private SelectedTabItem _CurrentSelectedTabItem;
		private MainTabbedPageViewModel _CurrentMainTabbedPageViewModel;

        public DataTemplate FavoriteTemplate { get; set; }

        public DataTemplate AllGroupTemplate { get; set; }

        public DataTemplate AllMachineTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Null when the binding context is another type, and the views then receive a null
            // view model.
            _CurrentMainTabbedPageViewModel = container.BindingContext as MainTabbedPageViewModel;
            // This unboxing cast throws when the item is not a SelectedTabItem.
            _CurrentSelectedTabItem = (SelectedTabItem)item;

     
            switch (_CurrentSelectedTabItem)
            {
                case SelectedTabItem.Favorites:
                    // A template assigned from outside is returned as is, and GetView is not used
                    // for that tab.
                    return FavoriteTemplate ?? (FavoriteTemplate = new DataTemplate(GetView));
                case SelectedTabItem.AllMachines:
                    return AllMachineTemplate ?? (AllMachineTemplate = new DataTemplate(GetView));
                default:
                    // Every tab other than Favorites and AllMachines lands here.
                    return AllGroupTemplate ?? (AllGroupTemplate = new DataTemplate(GetView));
            }
        }

        private ContentView GetView()
        {

            switch (_CurrentSelectedTabItem)
            {
                case SelectedTabItem.Favorites:
                    // Outside Android a new view is built on every call.
                    if (_FavoriteView == null || Device.RuntimePlatform != "Android")
                    {
                        _FavoriteView = new FavoriteView(_CurrentMainTabbedPageViewModel?.FavoriteViewModel);
                    }

                    return _FavoriteView;
                   

                case SelectedTabItem.AllMachines:
					if (_AllMachineView == null || Device.RuntimePlatform != "Android")
					{
						_AllMachineView = new AllMachineView(_CurrentMainTabbedPageViewModel?.AllMachineViewModel);
					}

					return _AllMachineView;
               
                default:

					if (_AllGroupView == null || Device.RuntimePlatform != "Android")
					{
						_AllGroupView = new AllGroupView(_CurrentMainTabbedPageViewModel?.AllGroupViewModel);
					}

					return _AllGroupView;

            }

            
        }
    }
}
