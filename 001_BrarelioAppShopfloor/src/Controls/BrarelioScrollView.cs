/*
 * Scroll view that tracks whether it is at the top and exposes a SwipeToBottom event raised
 * through OnSwipeToBottom.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.Controls
{
    [ExcludeFromCodeCoverage]
    public class BrarelioScrollView : ScrollView
    {
        public event EventHandler SwipeToBottom;

        /// <summary>
        /// A plain property with no change notification, so bindings do not see updates; it starts
        /// true.
        /// </summary>
        public bool OnTopScrollPosition { get; set; } = true;

        public BrarelioScrollView()
        {
            Scrolled += BrarelioScrollView_Scrolled;
        }

        private void BrarelioScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Offsets under 5 units count as the top, the same threshold as
            // BrarelioCollectionView.
            if (e.ScrollY < 5)
            {
                OnTopScrollPosition = true;
            }
            else
            {
                OnTopScrollPosition = false;
            }
        }

        /// <summary>
        /// Raises SwipeToBottom with null event args; the class itself never calls it.
        /// </summary>
        public void OnSwipeToBottom()
        {
            SwipeToBottom?.Invoke(this, null);
        }
    }
}
