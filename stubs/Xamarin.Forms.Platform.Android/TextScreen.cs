// Stand-in for the Android platform's page rendering (Xamarin.Forms.Platform.Android): each time
// the main looper runs dry it shows the current pages as Android would (appearing and
// disappearing, laid out on the screen, renderers created and disposed, list items made from
// their templates, the remaining-items threshold of a list that fits), and it draws them as text
// with a number on every element a finger can act on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Emulator;
using Android.OS;
using Android.Views;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    sealed class TextScreen : Java.Lang.Object, MessageQueue.IIdleHandler
    {
        /// <summary>
        /// Every shown page is laid out at 360 by 640 units, whatever the device reports, where
        /// Android gives pages the size of the activity's content area.
        /// </summary>
        static readonly Rectangle ScreenBounds = new Rectangle(0, 0, 360, 640);
        readonly FormsAppCompatActivity _Activity;
        readonly Application _Application;
        readonly Dictionary<Element, IVisualElementRenderer> _Renderers = new Dictionary<Element, IVisualElementRenderer>();
        readonly Dictionary<NavigationPage, Page> _LaidOutNavigation = new Dictionary<NavigationPage, Page>();
        readonly HashSet<Element> _Attached = new HashSet<Element>();
        readonly Dictionary<ItemsView, List<KeyValuePair<object, View>>> _Items = new Dictionary<ItemsView, List<KeyValuePair<object, View>>>();
        readonly Dictionary<ItemsView, int> _ThresholdSent = new Dictionary<ItemsView, int>();
        readonly Dictionary<ItemsView, double> _Offsets = new Dictionary<ItemsView, double>();
        List<Page> _Shown = new List<Page>();
        bool _Closed;

        public TextScreen(FormsAppCompatActivity activity, Application application)
        {
            _Activity = activity;
            _Application = application;
        }

        /// <summary>
        /// Frames here come from the main looper going idle rather than from Android's layout and
        /// draw passes. Returning true keeps the handler installed, and after Close the false
        /// return makes the looper remove it.
        /// </summary>
        public bool QueueIdle()
        {
            if (_Closed)
                return false;
            if (Phone.CurrentActivity == _Activity)
                Frame();
            return true;
        }

        public void Close()
        {
            _Closed = true;
            foreach (var page in Enumerable.Reverse(_Shown))
                page.SendDisappearing();
            foreach (var renderer in _Renderers.Values)
                renderer.Dispose();
            foreach (var element in _Attached)
                ((global::Android.Views.View.IOnAttachStateChangeListener)element).OnViewDetachedFromWindow(null);
            _Shown.Clear();
            _Renderers.Clear();
            _Attached.Clear();
        }

        /// <summary>The back key: closes an open flyout (as the drawer does), else the pages handle
        /// it (a modal or navigation page pops).</summary>
        public bool Back()
        {
            var presented = _Shown.OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented);
            if (presented != null)
            {
                presented.IsPresented = false;
                return true;
            }
            var root = Root();
            return root != null && root.SendBackButtonPressed();
        }

        Page Root()
        {
            var main = _Application.MainPage;
            var modals = main?.Navigation.ModalStack;
            return modals != null && modals.Count > 0 ? modals[modals.Count - 1] : main;
        }

        static void AddShown(Page page, List<Page> shown)
        {
            if (page == null)
                return;
            shown.Add(page);
            switch (page)
            {
                case FlyoutPage flyout:
                    AddShown(flyout.Flyout, shown);
                    AddShown(flyout.Detail, shown);
                    break;
                case NavigationPage navigation:
                    AddShown(navigation.CurrentPage, shown);
                    break;
                case MultiPage<Page> multi:
                    AddShown(multi.CurrentPage, shown);
                    break;
            }
        }

        // One frame: pages come and go, get their size, and their elements get renderers and items.
        void Frame()
        {
            var shown = new List<Page>();
            AddShown(Root(), shown);
            foreach (var page in Enumerable.Reverse(_Shown).Where(p => !shown.Contains(p)).ToList())
                page.SendDisappearing();
            foreach (var page in shown)
            {
                Enable(page);
                if (page.Bounds != ScreenBounds)
                    page.Layout(ScreenBounds);
                if (!_Shown.Contains(page))
                    page.SendAppearing();
            }
            _Shown = shown;

            var seen = new HashSet<Element>();
            foreach (var page in shown)
                Visit(page, seen);
            foreach (var gone in _Renderers.Keys.Where(e => !seen.Contains(e)).ToList())
            {
                _Renderers[gone].Dispose();
                _Renderers.Remove(gone);
            }
            foreach (var gone in _Attached.Where(e => !seen.Contains(e)).ToList())
            {
                _Attached.Remove(gone);
                ((global::Android.Views.View.IOnAttachStateChangeListener)gone).OnViewDetachedFromWindow(null);
            }
        }

        void Visit(Element element, HashSet<Element> seen)
        {
            seen.Add(element);
            if (!_Renderers.ContainsKey(element) && element is VisualElement visual)
            {
                // Only elements whose type has an exported renderer get one here, whereas Android
                // gives every visual element at least a default renderer.
                var handler = Registrar.Registered.GetHandlerType(element.GetType());
                if (handler != null && typeof(IVisualElementRenderer).IsAssignableFrom(handler))
                {
                    var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, _Activity);
                    renderer.SetElement(visual);
                    _Renderers[element] = renderer;
                }
            }
            if (element is NavigationPage navigation && _Renderers.TryGetValue(element, out var navigationRenderer)
                && (!_LaidOutNavigation.TryGetValue(navigation, out var laidOut) || laidOut != navigation.CurrentPage))
            {
                _LaidOutNavigation[navigation] = navigation.CurrentPage;
                // The navigation renderer is laid out at a fixed 1080 by 1920 pixels, and only
                // when its current page differs from the one last laid out, not on every layout
                // pass as on Android.
                navigationRenderer.View.Layout(0, 0, 1080, 1920);
            }
            // Attach here, and detach in Close and Frame, hand the listener null, where Android
            // passes the view that was attached or detached.
            if (element is global::Android.Views.View.IOnAttachStateChangeListener listener && _Attached.Add(element))
                listener.OnViewAttachedToWindow(null);
            if (element is ItemsView items)
                Realize(items);

            foreach (var child in Children(element))
                Visit(child, seen);
        }

        IEnumerable<Element> Children(Element element)
        {
            if (element is ListView list)
            {
                if (list.HeaderElement != null)
                    yield return list.HeaderElement;
                foreach (var cell in list.TemplatedItems)
                {
                    if (cell is ViewCell viewCell && viewCell.View != null)
                    {
                        if (viewCell.View.Bounds.Width <= 0)
                            LayOut(viewCell.View, list.Width > 0 ? list.Width : ScreenBounds.Width);
                        yield return viewCell.View;
                    }
                }
                yield break;
            }
            if (element is ItemsView items)
            {
                if (_Items.TryGetValue(items, out var realized))
                    foreach (var item in realized)
                        yield return item.Value;
                yield break;
            }
            foreach (var child in element.LogicalChildren)
            {
                if (!(child is Page))
                    yield return child;
            }
        }

        // Elements on the screen have a native view: Forms lays out only those.
        static void Enable(Element element)
        {
            if (element is VisualElement visual && !visual.IsPlatformEnabled)
                visual.IsPlatformEnabled = true;
            foreach (var child in element.LogicalChildren)
                Enable(child);
        }

        static void LayOut(View view, double width)
        {
            Enable(view);
            var size = view.Measure(width, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request;
            view.Layout(new Rectangle(0, 0, width, size.Height));
        }

        // The views of a list's items, made from its template with the item as binding context
        // and kept while the item stays in the list.
        void Realize(ItemsView list)
        {
            // Every item in the source gets a view at once, unlike Android's RecyclerView, which
            // only makes views for items in or near view. An item is matched to its old view by
            // Equals, so two equal items can share one old entry only once.
            var items = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (!_Items.TryGetValue(list, out var old))
                old = new List<KeyValuePair<object, View>>();
            var span = ((list as StructuredItemsView)?.ItemsLayout as GridItemsLayout)?.Span ?? 1;
            var width = (list.Width > 0 ? list.Width : ScreenBounds.Width) / Math.Max(1, span);
            var realized = new List<KeyValuePair<object, View>>();
            foreach (var item in items)
            {
                var index = old.FindIndex(o => Equals(o.Key, item));
                if (index >= 0)
                {
                    realized.Add(old[index]);
                    old.RemoveAt(index);
                    continue;
                }
                var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
                var view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                list.AddLogicalChild(view);
                LayOut(view, width);
                realized.Add(new KeyValuePair<object, View>(item, view));
            }
            foreach (var gone in old)
                list.RemoveLogicalChild(gone.Value);
            _Items[list] = realized;

            // A list whose items all fit on it has its last item in view, which reaches the threshold.
            var rows = (int)Math.Ceiling(realized.Count / (double)Math.Max(1, span));
            var rowHeight = realized.Count > 0 ? realized.Max(r => r.Value.Height) : 0;
            var fits = rows * rowHeight <= (list.Height > 0 ? list.Height : ScreenBounds.Height);
            if (list.RemainingItemsThreshold >= 0 && realized.Count > 0 && fits
                && (!_ThresholdSent.TryGetValue(list, out var sent) || sent != realized.Count))
            {
                _ThresholdSent[list] = realized.Count;
                list.SendRemainingItemsThresholdReached();
            }
        }

        // ---- drawing ----

        public void Draw(Screen screen)
        {
            var root = Root();
            if (root == null)
            {
                screen.Line("page: (none)");
                return;
            }
            DrawPage(root, screen, new List<Page>(), null, null);
        }

        void DrawPage(Page page, Screen screen, List<Page> chain, NavigationPage navigation, FlyoutPage flyout)
        {
            chain = new List<Page>(chain) { page };
            switch (page)
            {
                case FlyoutPage flyoutPage:
                    if (flyoutPage.IsPresented)
                    {
                        screen.Line("flyout:");
                        DrawPage(flyoutPage.Flyout, screen, chain, null, null);
                    }
                    else
                    {
                        DrawPage(flyoutPage.Detail, screen, chain, null, flyoutPage);
                    }
                    return;
                case NavigationPage navigationPage:
                    DrawPage(navigationPage.CurrentPage, screen, chain, navigationPage, flyout);
                    return;
                case MultiPage<Page> multi:
                    screen.Line("tabs:");
                    screen.Depth++;
                    foreach (var child in multi.Children)
                    {
                        var tab = child;
                        screen.Line("tab: " + child.Title + (child == multi.CurrentPage ? " (selected)" : ""), new Target { Tap = () => multi.CurrentPage = tab });
                    }
                    screen.Depth--;
                    DrawPage(multi.CurrentPage, screen, chain, navigation, flyout);
                    return;
            }

            // The colours a user sees: the page's background and the activity's theme.
            var background = page.BackgroundColor == Color.Default ? "" : " background " + page.BackgroundColor.ToHex();
            var theme = _Activity.ThemeResId == 0 ? "" : " theme " + _Activity.Resources.GetResourceEntryName(_Activity.ThemeResId);
            screen.Line($"page: {page.GetType().Name} \"{Screen.Flatten(page.Title)}\"{background}{theme}");
            screen.Depth++;
            if (page.IsBusy)
                screen.Line("busy");
            if (navigation == null || NavigationPage.GetHasNavigationBar(page))
                DrawToolbar(page, screen, chain, navigation, flyout);
            if (page is ContentPage content)
                DrawView(content.Content, screen);
            screen.Depth--;
        }

        void DrawToolbar(Page page, Screen screen, List<Page> chain, NavigationPage navigation, FlyoutPage flyout)
        {
            var items = chain.SelectMany(p => p.ToolbarItems).ToList();
            var titleView = navigation != null ? NavigationPage.GetTitleView(page) : null;
            var showMenu = flyout != null && flyout.ShouldShowToolbarButton() && (navigation == null || navigation.StackDepth == 1);
            var showUp = navigation != null && navigation.StackDepth > 1 && NavigationPage.GetHasBackButton(page);
            if (!showMenu && !showUp && items.Count == 0 && titleView == null)
                return;
            screen.Line("toolbar:");
            screen.Depth++;
            if (showMenu)
                screen.Line("menu", new Target { Tap = () => flyout.IsPresented = true });
            if (showUp)
                screen.Line("up", new Target { Tap = () => navigation.PopAsync() });
            DrawView(titleView, screen);
            foreach (var item in items)
            {
                var menuItem = item;
                var text = "item: " + (item.Text ?? Source(item.IconImageSource));
                if (item.IsEnabled)
                    screen.Line(text, new Target { Tap = () => ((IMenuItemController)menuItem).Activate() });
                else
                    screen.Line(text + " (disabled)");
            }
            screen.Depth--;
        }

        void DrawView(View view, Screen screen)
        {
            if (view == null || !view.IsVisible)
                return;
            var gestures = Gestures(view);
            switch (view)
            {
                case Label label:
                    screen.Line("label: " + LabelText(label), gestures);
                    return;
                case Button button:
                    if (button.IsEnabled)
                        screen.Line("button: " + button.Text, new Target { Tap = button.SendClicked });
                    else
                        screen.Line("button (disabled): " + button.Text);
                    return;
                case ImageButton imageButton:
                    if (imageButton.IsEnabled)
                        screen.Line("imagebutton: " + Source(imageButton.Source), new Target { Tap = imageButton.SendClicked });
                    return;
                case Entry entry:
                    DrawInput("entry", entry, entry.IsPassword, screen, new Target { Tap = () => { }, Type = t => entry.Text = t, Return = entry.SendCompleted });
                    return;
                case Editor editor:
                    DrawInput("editor", editor, false, screen, new Target { Tap = () => { }, Type = t => editor.Text = t });
                    return;
                case SearchBar search:
                    DrawInput("search", search, false, screen, new Target { Tap = () => { }, Type = t => search.Text = t, Return = search.OnSearchButtonPressed });
                    return;
                case Switch toggle:
                    Action flip = () => toggle.IsToggled = !toggle.IsToggled;
                    screen.Line("switch: " + (toggle.IsToggled ? "on" : "off"), toggle.IsEnabled ? new Target { Tap = flip, Toggle = flip } : null);
                    return;
                case CheckBox check:
                    Action tick = () => check.IsChecked = !check.IsChecked;
                    screen.Line("checkbox: " + (check.IsChecked ? "on" : "off"), check.IsEnabled ? new Target { Tap = tick, Toggle = tick } : null);
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        screen.Line("busy");
                    return;
                case ProgressBar progress:
                    screen.Line($"progress: {progress.Progress:0.##}");
                    return;
                case Image image:
                    screen.Line("image: " + Source(image.Source), gestures);
                    return;
                case ListView list:
                    DrawListView(list, screen);
                    return;
                case ItemsView items:
                    DrawItems(items, screen, gestures);
                    return;
                case ScrollView scroll:
                    var scrollTarget = gestures ?? new Target();
                    scrollTarget.Scroll = () => scroll.SetScrolledPosition(0, Math.Max(0, scroll.ContentSize.Height - scroll.Height));
                    scrollTarget.Swipe = scrollTarget.Swipe ?? (d => Swipe(scroll, d));
                    screen.Line("scroll", scrollTarget);
                    screen.Depth++;
                    DrawView(scroll.Content, screen);
                    screen.Depth--;
                    return;
            }

            var name = AutomationProperties.GetName(view);
            if (view is Layout || view is TemplatedView)
            {
                var header = name != null ? view.GetType().Name + ": " + name : gestures?.Tap != null ? "tap: " + Summary(view) : gestures != null ? "swipe: " + Summary(view) : null;
                if (header != null)
                {
                    screen.Line(header, gestures);
                    screen.Depth++;
                }
                foreach (var child in view.LogicalChildren.OfType<View>())
                    DrawView(child, screen);
                if (header != null)
                    screen.Depth--;
                return;
            }

            // Any other view: its accessibility name, else the source it shows.
            var source = view.GetType().GetProperty("Source", BindingFlags.Public | BindingFlags.Instance)?.GetValue(view);
            if (name != null)
                screen.Line(view.GetType().Name + ": " + name, gestures);
            else if (source != null)
                screen.Line("image: " + Source(source), gestures);
            else if (gestures != null)
                screen.Line((gestures.Tap != null ? "tap: " : "swipe: ") + view.GetType().Name, gestures);
        }

        static void DrawInput(string kind, InputView input, bool password, Screen screen, Target target)
        {
            var text = input.Text;
            var shown = string.IsNullOrEmpty(text) ? "(" + input.Placeholder + ")" : password ? new string('*', text.Length) : text;
            screen.Line(kind + ": " + shown, input.IsEnabled && !input.IsReadOnly ? target : null);
        }

        void DrawItems(ItemsView list, Screen screen, Target gestures)
        {
            _Items.TryGetValue(list, out var realized);
            realized = realized ?? new List<KeyValuePair<object, View>>();
            var target = gestures ?? new Target();
            target.Scroll = () => ScrollToEnd(list);
            target.Swipe = d => Swipe(list, d);
            screen.Line($"list: {realized.Count} items", target);
            screen.Depth++;
            if (realized.Count == 0)
            {
                if (list.EmptyView is View emptyView)
                    DrawView(emptyView, screen);
                else if (list.EmptyView != null)
                    screen.Line("label: " + list.EmptyView);
            }
            var selectable = list as SelectableItemsView;
            foreach (var entry in realized)
            {
                var item = entry.Key;
                if (selectable != null && selectable.SelectionMode != SelectionMode.None)
                {
                    var selected = selectable.SelectionMode == SelectionMode.Single ? Equals(selectable.SelectedItem, item) : selectable.SelectedItems.Contains(item);
                    screen.Line("item:" + (selected ? " (selected)" : ""), new Target { Tap = () => Select(selectable, item) });
                    screen.Depth++;
                    DrawView(entry.Value, screen);
                    screen.Depth--;
                }
                else
                {
                    DrawView(entry.Value, screen);
                }
            }
            screen.Depth--;
        }

        void DrawListView(ListView list, Screen screen)
        {
            var cells = list.TemplatedItems.ToList();
            screen.Line($"list: {cells.Count} items");
            screen.Depth++;
            if (list.HeaderElement is View header)
                DrawView(header, screen);
            for (var i = 0; i < cells.Count; i++)
            {
                var index = i;
                var cell = cells[i];
                var selected = list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext);
                screen.Line("item:" + (selected ? " (selected)" : ""), cell.IsEnabled && list.SelectionMode != ListViewSelectionMode.None ? new Target { Tap = () => list.NotifyRowTapped(index, cell) } : null);
                screen.Depth++;
                if (cell is ViewCell viewCell)
                    DrawView(viewCell.View, screen);
                else if (cell is TextCell textCell)
                    screen.Line("label: " + textCell.Text);
                screen.Depth--;
            }
            screen.Depth--;
        }

        static void Select(SelectableItemsView list, object item)
        {
            if (list.SelectionMode == SelectionMode.Single)
                list.SelectedItem = item;
            else if (list.SelectedItems.Contains(item))
                list.SelectedItems.Remove(item);
            else
                list.SelectedItems.Add(item);
        }

        void ScrollToEnd(ItemsView list)
        {
            _Items.TryGetValue(list, out var realized);
            var count = realized?.Count ?? 0;
            var span = Math.Max(1, ((list as StructuredItemsView)?.ItemsLayout as GridItemsLayout)?.Span ?? 1);
            var contentHeight = count == 0 ? 0 : Math.Ceiling(count / (double)span) * realized.Max(r => r.Value.Height);
            ScrollTo(list, Math.Max(0, contentHeight - list.Height));
            if (list.RemainingItemsThreshold >= 0 && count > 0)
                list.SendRemainingItemsThresholdReached();
        }

        void ScrollTo(ItemsView list, double offset)
        {
            _Offsets.TryGetValue(list, out var previous);
            _Offsets[list] = offset;
            _Items.TryGetValue(list, out var realized);
            var last = Math.Max(0, (realized?.Count ?? 0) - 1);
            // Visible indices are not measured here: any offset above zero marks the last item as
            // first, centre and last visible, where Android computes them from the rows actually
            // on screen.
            list.SendScrolled(new ItemsViewScrolledEventArgs
            {
                VerticalOffset = offset,
                VerticalDelta = offset - previous,
                FirstVisibleItemIndex = offset > 0 ? last : 0,
                CenterItemIndex = offset > 0 ? last : 0,
                LastVisibleItemIndex = last
            });
        }

        Target Gestures(View view)
        {
            // A label's taps include those of its spans (a link in formatted text).
            var spans = (view as Label)?.FormattedText?.Spans.SelectMany(s => s.GestureRecognizers) ?? Enumerable.Empty<IGestureRecognizer>();
            // Only recognizers that need a single tap act here, whereas Xamarin.Forms on Android
            // also fires those that need two taps.
            var taps = view.GestureRecognizers.Concat(spans).OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired == 1).ToList();
            var swipes = view.GestureRecognizers.OfType<SwipeGestureRecognizer>().Any();
            if (taps.Count == 0 && !swipes)
                return null;
            return new Target
            {
                Tap = taps.Count > 0 ? () => taps.ForEach(t => t.SendTapped(view)) : (Action)null,
                Swipe = swipes ? d => Swipe(view, d) : (Action<string>)null
            };
        }

        /// <summary>A finger swipe on a view: the touch goes through the view's renderer, and the
        /// swipe recognizers of the view, else of its nearest ancestor with one for the direction,
        /// get it. A downward swipe on a list or scroll view away from its top brings it back up.</summary>
        void Swipe(View view, string direction)
        {
            if (!Enum.TryParse<SwipeDirection>(direction, true, out var swipe))
                return;
            if (_Renderers.TryGetValue(view, out var renderer))
                Fling(renderer.View, swipe);
            for (Element element = view; element != null && !(element is Page); element = element.Parent)
            {
                if (!(element is View candidate))
                    continue;
                var recognizers = candidate.GestureRecognizers.OfType<SwipeGestureRecognizer>().Where(g => (g.Direction & swipe) != 0).ToList();
                if (recognizers.Count == 0)
                    continue;
                foreach (var recognizer in recognizers)
                    recognizer.SendSwiped(candidate, swipe);
                break;
            }
            if (swipe == SwipeDirection.Down && view is ItemsView list && _Offsets.TryGetValue(list, out var offset) && offset > 0)
                ScrollTo(list, 0);
            if (swipe == SwipeDirection.Down && view is ScrollView scroll && scroll.ScrollY > 0)
                scroll.SetScrolledPosition(0, 0);
        }

        // A quick 600 px stroke from the middle of the screen, in pixels and milliseconds.
        static void Fling(global::Android.Views.View view, SwipeDirection direction)
        {
            float dx = direction == SwipeDirection.Left ? -600 : direction == SwipeDirection.Right ? 600 : 0;
            float dy = direction == SwipeDirection.Up ? -600 : direction == SwipeDirection.Down ? 600 : 0;
            const float x = 540, y = 960;
            var down = SystemClock.UptimeMillis();
            view.DispatchTouchEvent(MotionEvent.Obtain(down, down, MotionEventActions.Down, x, y, MetaKeyStates.None));
            for (var step = 1; step <= 3; step++)
                view.DispatchTouchEvent(MotionEvent.Obtain(down, down + 16 * step, MotionEventActions.Move, x + dx * step / 3, y + dy * step / 3, MetaKeyStates.None));
            view.DispatchTouchEvent(MotionEvent.Obtain(down, down + 64, MotionEventActions.Up, x + dx, y + dy, MetaKeyStates.None));
        }

        static string Summary(View view)
        {
            var parts = new List<string>();
            void Collect(Element element)
            {
                switch (element)
                {
                    case Label label:
                        parts.Add(LabelText(label));
                        return;
                    case Button button:
                        parts.Add(button.Text);
                        return;
                    case Image image:
                        parts.Add(Source(image.Source));
                        return;
                }
                if (element is View v && !v.IsVisible)
                    return;
                foreach (var child in element.LogicalChildren)
                    Collect(child);
            }
            Collect(view);
            var summary = string.Join(" ", parts.Where(p => !string.IsNullOrEmpty(p)));
            return summary.Length > 0 ? summary : view.GetType().Name;
        }

        internal static string LabelText(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        static string Source(object source)
        {
            switch (source)
            {
                case null:
                    return "(none)";
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case FontImageSource font:
                    return "glyph " + font.Glyph;
                case StreamImageSource _:
                    return "(stream)";
                default:
                    return source.ToString();
            }
        }
    }
}

namespace Android.OS
{
    static class SystemClock
    {
        /// <summary>
        /// Environment.TickCount64 counts from system start, while Android's uptimeMillis leaves
        /// out time spent in deep sleep, so the two can differ on a device.
        /// </summary>
        public static long UptimeMillis() => Environment.TickCount64;
    }
}
