/*
 * Collection view on a vertical grid layout that sizes itself from a measured item template.
 * CalcAndSetRequiredProperties measures one template instance, derives the column count, and sets
 * Span and ItemsPerPage. With FullHeight it also sets HeightRequest to fit every row. It reruns
 * when ItemsSource or ItemTemplate changes, on size allocation, and on collection changes while
 * FullHeight is set. Scrolling keeps OnTopScrollPosition current, and SwipeToBottom is raised only
 * through OnSwipeToBottom.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;

using Xamarin.Essentials;

namespace Brarelio.App.Shopfloor.Controls
{
    [ExcludeFromCodeCoverage]
    public class BrarelioCollectionView : CollectionView
    {
        #region Events and properties
        public event EventHandler SwipeToBottom;
        private readonly GridItemsLayout _BrarelioGridItemLayout;

        /// <summary>
        /// Computed rather than configured: CalcAndSetRequiredProperties overwrites it with how
        /// many items fit in one screen height.
        /// </summary>
        public static readonly BindableProperty ItemsPerPageProperty =
            BindableProperty.Create(nameof(ItemsPerPage), typeof(int), typeof(int), 10, BindingMode.OneWay);
        public int ItemsPerPage
        {
            get => (int)GetValue(ItemsPerPageProperty);
            set => SetValue(ItemsPerPageProperty, value);
        }

        /// <summary>
        /// When true, HeightRequest is set to the total height of all rows, and collection changes
        /// trigger a recalculation.
        /// </summary>
        public static readonly BindableProperty FullHeightProperty =
            BindableProperty.Create(nameof(FullHeight), typeof(bool), typeof(bool), false, BindingMode.OneWay);
        public bool FullHeight
        {
            get => (bool)GetValue(FullHeightProperty);
            set => SetValue(FullHeightProperty, value);
        }

        public static readonly BindableProperty SpanProperty =
            BindableProperty.Create(nameof(Span), typeof(int), typeof(int), 1, BindingMode.OneWay);
        public int Span
        {
            get => (int)GetValue(SpanProperty);
            set => SetValue(SpanProperty, value);
        }

        /// <summary>
        /// True while the vertical offset is under 5 units; updated by the Scrolled handler.
        /// </summary>
        public static readonly BindableProperty OnTopScrollPositionProperty =
            BindableProperty.Create(nameof(OnTopScrollPosition), typeof(bool), typeof(bool), true, BindingMode.OneWay);
        public bool OnTopScrollPosition
        {
            get => (bool)GetValue(OnTopScrollPositionProperty);
            set => SetValue(OnTopScrollPositionProperty, value);
        }

        /// <summary>
        /// The collection currently subscribed to, kept so its handler can be detached when
        /// ItemsSource is replaced.
        /// </summary>
        private INotifyCollectionChanged OldCollection { get; set; }
        #endregion

        #region Initializer
        public BrarelioCollectionView()
        {
            PropertyChanged += BrarelioCollectionView_PropertyChanged;
            Scrolled += BrarelioCollectionView_Scrolled;
            _BrarelioGridItemLayout = new GridItemsLayout(1, ItemsLayoutOrientation.Vertical);
            ItemsLayout = _BrarelioGridItemLayout;
        }
        #endregion

        #region Events
        private void BrarelioCollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            if (e.VerticalOffset < 5)
            {
                OnTopScrollPosition = true;
            }
            else
            {
                OnTopScrollPosition = false;
            }
        }

        public void OnSwipeToBottom()
        {
            SwipeToBottom?.Invoke(this, null);
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the previous ItemsSource to the new one; a
        /// source that raises no change notifications just drops the old subscription.
        /// </summary>
        private void BrarelioCollectionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(ItemsSource)))
            {
                if (ItemsSource is INotifyCollectionChanged collection)
                {
                    if (OldCollection != null)
                    {
                        OldCollection.CollectionChanged -= BrarelioCollectionView_CollectionChanged;
                        OldCollection = null;
                    }

                    // Removing before adding keeps the handler attached only once, even when the
                    // same collection is assigned again.
                    collection.CollectionChanged -= BrarelioCollectionView_CollectionChanged;
                    collection.CollectionChanged += BrarelioCollectionView_CollectionChanged;
                    OldCollection = collection;
                }
                else
                {
                    if (OldCollection != null)
                    {
                        OldCollection.CollectionChanged -= BrarelioCollectionView_CollectionChanged;
                        OldCollection = null;
                    }
                }
                CalcAndSetRequiredProperties();
            }

            if (e.PropertyName.Equals(nameof(ItemTemplate)))
            {
                CalcAndSetRequiredProperties();
            }
        }

        private void BrarelioCollectionView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the FullHeight height depends on the item count, so other changes need no
            // recalculation.
            if (FullHeight)
            {
                CalcAndSetRequiredProperties();
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            CalcAndSetRequiredProperties();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Example: screen width 400, an item 180 wide and 120 high, horizontal margin 20, 5 items:
        /// floor(380 / 180) = 2 per row and ceil(5 / 2) = 3 rows, so HeightRequest is 360. Span =
        /// 400 / 180 = 2, using the full width. With screen height 800 and no vertical margin,
        /// ItemsPerPage = (int)(800 / 60) = 13. Does nothing without an ItemTemplate.
        /// </summary>
        private void CalcAndSetRequiredProperties()
        {
            if (ItemTemplate != null)
            {
                // A fresh template instance is created and measured against the whole scaled
                // screen; content that is not a VisualElement keeps the 100 by 100 fallback.
                var itemContent = ItemTemplate.CreateContent();

                double itemHeight = 100;
                double itemWidth = 100;
                if (itemContent is VisualElement)
                {
                    var measure = (itemContent as VisualElement).Measure(Device.Info.ScaledScreenSize.Width, Device.Info.ScaledScreenSize.Height);
                    itemHeight = measure.Request.Height;
                    itemWidth = measure.Request.Width;
                }

                if (Device.RuntimePlatform == "UWP")
                {
                    // On UWP the measured size grows by a nineteenth in height and a twenty-second
                    // in width, so 95 high becomes 100.
                    itemHeight += itemHeight / 19;
                    itemWidth += itemWidth / 22;
                }

                if (FullHeight)
                {
                    double itemsPerRow = Math.Floor((Device.Info.ScaledScreenSize.Width - Margin.HorizontalThickness) / itemWidth);
                    // A screen narrower than one item gives 0 per row, which is forced to 1 so the
                    // row-count division stays finite.
                    if (itemsPerRow.Equals(0d))
                    {
                        itemsPerRow = 1;
                    }

                    int currentNumberOfRows = 1;
                    if (ItemsSource != null)
                    {
                        currentNumberOfRows = (int)Math.Ceiling(ItemsSource.GetCount() / itemsPerRow);
                    }
                    HeightRequest = currentNumberOfRows * itemHeight;
                }
                else if (Device.RuntimePlatform == "iOS")
                {
                    // Xamarin.Essentials reports this height in physical pixels, so it is divided
                    // by the density to give device-independent units.
                    HeightRequest = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
                }

                _BrarelioGridItemLayout.Span = GetCurrentSpan((int)itemWidth);
                Span = _BrarelioGridItemLayout.Span;

                var scrollViewHeight = (Device.Info.ScaledScreenSize.Height - Margin.VerticalThickness);
                // Row height is divided by Span because each row holds Span items, so this counts
                // items rather than rows per screen.
                ItemsPerPage = (int)(scrollViewHeight / (itemHeight / Span));
            }
        }

        /// <summary>
        /// Screen width divided by item width in whole units, at least 1; an item width of 0 yields
        /// 1 instead of dividing by zero.
        /// </summary>
        private int GetCurrentSpan(int itemWidth)
        {
            int span = 1;
            if (itemWidth != 0)
            {
                span = (int)(Device.Info.ScaledScreenSize.Width) / itemWidth;
                if (span < 1)
                {
                    span = 1;
                }
            }
            return span;
        }
        #endregion
    }
}
