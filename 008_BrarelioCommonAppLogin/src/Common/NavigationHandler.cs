/*
 * Carries out page navigation on the INavigation stack given at construction, with each method
 * starting a push or pop on that stack.
 */
using System;
using Xamarin.Forms;

namespace Brarelio.Common.App.Login.Common
{
    public class NavigationHandler : INavigationHandler
    {
        public INavigation Navigation { get; private set; }

        public NavigationHandler(INavigation navigation)
        {
            Navigation = navigation;
        }

        /// <summary>
        /// Being async void, each of these methods returns to its caller at the first await, so
        /// callers cannot wait for the navigation to finish.
        /// </summary>
        public async void NavigatePageBack()
        {
            await Navigation.PopAsync();
        }

        public async void NavigateToRoot()
        {
            await Navigation.PopToRootAsync();
        }

        public async void NavigateToPage(Page page)
        {
            await Navigation.PushAsync(page);
        }
    }
}
