// Stand-in for CarouselView.FormsPlugin.Abstractions (CarouselViewControl, CarouselViewOrientation,
// the GetCount extension): a carousel that shows the view of the item at Position. Each item's
// view is made once from ItemTemplate (a DataTemplateSelector gets the control itself as its
// container) with the item as its binding context; a horizontal swipe on the carousel moves
// Position, which binds TwoWay by default. Its accessibility name, which the device's screen
// prints, tells the position.
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical
    }

    public static class IEnumerableExtensions
    {
        public static int GetCount(this IEnumerable source)
        {
            if (source is ICollection collection)
                return collection.Count;
            var count = 0;
            foreach (var item in source)
                count++;
            return count;
        }
    }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), propertyChanged: Reset);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), propertyChanged: Reset);

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowPosition());

        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(CarouselViewOrientation), typeof(CarouselViewControl), CarouselViewOrientation.Horizontal);

        readonly Dictionary<int, View> _Views = new Dictionary<int, View>();

        public CarouselViewControl()
        {
            foreach (var direction in new[] { SwipeDirection.Left, SwipeDirection.Right })
            {
                var swipe = new SwipeGestureRecognizer { Direction = direction };
                swipe.Swiped += (s, e) => OnSwiped(e.Direction);
                GestureRecognizers.Add(swipe);
            }
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public CarouselViewOrientation Orientation
        {
            get => (CarouselViewOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ShowPosition();
        }

        static void Reset(BindableObject bindable, object oldValue, object newValue)
        {
            var carousel = (CarouselViewControl)bindable;
            carousel._Views.Clear();
            carousel.ShowPosition();
        }

        // A swipe to the left brings the next item, to the right the previous one.
        void OnSwiped(SwipeDirection direction)
        {
            if (ItemsSource == null)
                return;
            if (direction == SwipeDirection.Left && Position < ItemsSource.GetCount() - 1)
                Position++;
            else if (direction == SwipeDirection.Right && Position > 0)
                Position--;
        }

        void ShowPosition()
        {
            AutomationProperties.SetName(this, $"position {Position} of {ItemsSource?.GetCount() ?? 0}");
            if (ItemsSource == null || ItemTemplate == null || BindingContext == null)
            {
                Content = null;
                return;
            }

            var position = 0;
            foreach (var item in ItemsSource)
            {
                if (position++ != Position)
                    continue;
                if (!_Views.TryGetValue(Position, out var view))
                {
                    var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                    view = (View)template.CreateContent();
                    view.BindingContext = item;
                    _Views[Position] = view;
                }
                Content = view;
                return;
            }
            Content = null;
        }
    }
}

#if NET
namespace CarouselView.FormsPlugin.Droid
{
    public class CarouselViewRenderer
    {
        // Keeps the plugin's assembly loaded; the control needs no native part here.
        public static void Init()
        {
        }
    }
}
#endif
