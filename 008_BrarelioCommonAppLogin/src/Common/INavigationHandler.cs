/*
 * Wraps page-stack navigation: push a page, pop one page, or pop back to the root.
 */
using Xamarin.Forms;

namespace Brarelio.Common.App.Login.Common
{
    public interface INavigationHandler
    {
        INavigation Navigation { get; }

        void NavigatePageBack();
        void NavigateToRoot();
        void NavigateToPage(Page page);
    }
}
