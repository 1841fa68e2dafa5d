/*
 * Builds pages by reflection from types registered under string keys, and navigates on one
 * NavigationPage kept on a stack. Configure must register a key before its page is built, or
 * GetPage throws ArgumentException. SetNavigationRootPage creates that NavigationPage;
 * SetMasterPage returns a bare page and empties the stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Brarelio.App.Shopfloor.Views.Enumeration;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.Common.Navigation
{
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Locks only the key-to-type map; the page stack and the root page field are not guarded.
        /// </summary>
        private readonly object _Sync = new object();
        private readonly Dictionary<string, Type> _PagesByKey = new Dictionary<string, Type>();
        private readonly Stack<NavigationPage> _NavigationPageStack = new Stack<NavigationPage>();
        private Page _CurrentNavigationRootPage;

        /// <summary>
        /// Peek throws InvalidOperationException when the stack is empty, as it is before
        /// SetNavigationRootPage and after SetMasterPage.
        /// </summary>
        NavigationPage CurrentNavigationPage => _NavigationPageStack.Peek();

        public event EventHandler<SelectedTabItem> CurrentTabChanged;

        public void Configure(string pageKey, Type pageType)
        {
            lock (_Sync)
            {
                // A repeated key replaces the earlier type, so the last registration wins.
                if (_PagesByKey.ContainsKey(pageKey))
                {
                    _PagesByKey[pageKey] = pageType;
                }
                else
                {
                    _PagesByKey.Add(pageKey, pageType);
                }
            }
        }

        public Page SetMasterPage(string rootPageKey, params object[] parameters)
        {
            // Clearing before GetPage means a bad key leaves the stack empty, and navigation calls
            // then throw until SetNavigationRootPage runs.
            _NavigationPageStack.Clear();

            var page = GetPage(rootPageKey, parameters);

            _CurrentNavigationRootPage = page;

            return page;
        }

        public Page SetNavigationRootPage(string rootPageKey, params object[] parameters)
        {
            // Building the page first leaves the current stack intact if the key or constructor
            // lookup throws.
            var contentPage = GetPage(rootPageKey, parameters);

            _NavigationPageStack.Clear();

            var navPage = new NavigationPage(contentPage) { Title = "" };

            _NavigationPageStack.Push(navPage);

            _CurrentNavigationRootPage = contentPage;

            return navPage;
        }

        public async Task GoBack()
        {
            // Pops only when a page sits above the root, so calling this on the root page does
            // nothing.
            if (CurrentNavigationPage.Navigation.NavigationStack.Count > 1)
            {
                await CurrentNavigationPage.PopAsync();
            }
        }

        public Page GetCurrentPage()
        {
            return CurrentNavigationPage.CurrentPage;
        }

        public async void NavigateToRoot()
        {
            await CurrentNavigationPage.PopToRootAsync();
        }

        public async Task NavigateAsync(string pageKey, object[] parameters = null, bool animated = true)
        {
            var page = GetPage(pageKey, parameters);

            // Pushes only when the target type differs from the visible page's type; the new
            // instance is built even when the push is skipped.
            var currentPageType = CurrentNavigationPage.CurrentPage!.GetType();
            var pageToNavigateType = page!.GetType();

            if (currentPageType != pageToNavigateType)
                await CurrentNavigationPage.Navigation.PushAsync(page, animated);
        }

        public Page GetCurrentNavigationRootPage()
        {
            return _CurrentNavigationRootPage;
        }

        public void BottomControlDetailPageChanged(SelectedTabItem selectedTabItem)
        {
            CurrentTabChanged?.Invoke(this, selectedTabItem);
        }

        private Page GetPage(string pageKey, object[] parameters = null)
        {
            lock (_Sync)
            {
                if (!_PagesByKey.ContainsKey(pageKey))
                {
                    throw new ArgumentException("No such page: " + pageKey + ". Did you forget to call NavigationService.Configure?");
                }

                var type = _PagesByKey[pageKey];

                ConstructorInfo constructor;
                // With null arguments, the first declared constructor taking no parameters is
                // used. Otherwise the public constructor matching the arguments' runtime types is
                // used; for example, a string and an int select a (string, int) constructor.
                if (parameters == null)
                {
                    constructor = type
                        .GetTypeInfo()
                        .DeclaredConstructors
                        .FirstOrDefault(c => !c.GetParameters().Any());

                    parameters = new object[] { };
                }
                else
                {
                    constructor = type.GetConstructor(parameters.ToList().Select(x => x.GetType()).ToArray());
                }

                if (constructor == null)
                {
                    throw new InvalidOperationException("No suitable constructor found for page " + pageKey);
                }

                object instance = constructor.Invoke(parameters);

                return instance as Page;
            }
        }
    }
}
