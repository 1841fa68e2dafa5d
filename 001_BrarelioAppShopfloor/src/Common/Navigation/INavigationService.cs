/*
 * Contract for key-based page navigation: Configure registers pages by key, which are then created
 * as a master page, a navigation root or a pushed page. It also relays bottom tab selection
 * through CurrentTabChanged.
 */
using System;
using System.Threading.Tasks;
using Brarelio.App.Shopfloor.Views.Enumeration;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.Common.Navigation
{
    public interface INavigationService
    {
        void Configure(string pageKey, Type pageType);

        Task GoBack();

        Task NavigateAsync(string pageKey, object[] parameter = null, bool animated = true);

        void NavigateToRoot();

        Page SetMasterPage(string rootPageKey, params object[] parameter);

        Page SetNavigationRootPage(string rootPageKey, params object[] parameter);

        Page GetCurrentNavigationRootPage();

        Page GetCurrentPage();

        void BottomControlDetailPageChanged(SelectedTabItem selectedTabItem);

        event EventHandler<SelectedTabItem> CurrentTabChanged;
    }
}
