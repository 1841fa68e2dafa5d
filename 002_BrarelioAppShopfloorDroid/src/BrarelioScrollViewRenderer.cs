/*
 * Android renderer for BrarelioScrollView, bound to it by the ExportRenderer attribute. Each touch
 * goes to a GestureDetector fed by a CustomGestureListener and also to the normal scroll handling.
 * When the listener raises OnSwipeToBottom, the renderer calls OnSwipeToBottom on the Forms
 * element. Listener and detector are created once in the constructor and kept for the renderer's
 * lifetime.
 */
using Android.Content;
using Android.Views;
using System;
using Brarelio.App.Shopfloor.Controls;

using System.Diagnostics.CodeAnalysis;
using Brarelio.App.Shopfloor.Droid;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BrarelioScrollView), typeof(BrarelioScrollViewRenderer))]

namespace Brarelio.App.Shopfloor.Droid
{
    /// <summary>
    /// Raises the scroll view's SwipeToBottom on a downward fling, as BrarelioCollectionViewRenderer
    /// does for the collection view.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class BrarelioScrollViewRenderer : Xamarin.Forms.Platform.Android.ScrollViewRenderer
    {
        private readonly CustomGestureListener _Listener;
        private readonly GestureDetector _Detector;

        public BrarelioScrollViewRenderer(Context context) : base(context)
        {
            _Listener = new CustomGestureListener();
            // The listener must exist before the detector, which is built around it; the handler
            // is attached afterwards, on the same instance the detector calls.
            _Detector = new GestureDetector(context, _Listener);
            _Listener.OnSwipeToBottom += HandleOnSwipeToBottom;
        }

        /// <summary>
        /// The detector sees the event first, then the base dispatch still runs so scrolling and
        /// child views keep working. Returning true claims the gesture whatever either call
        /// reported, so the rest of its events keep arriving here.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (_Detector != null)
            {
                _ = _Detector.OnTouchEvent(e);
                _ = base.DispatchTouchEvent(e);
                return true;
            }
            return base.DispatchTouchEvent(e);
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            // Base scrolling always runs; the return value only reports whether the detector
            // consumed the event.
            _ = base.OnTouchEvent(ev);
            return _Detector != null && _Detector.OnTouchEvent(ev);
        }

        /// <summary>
        /// Element is cast without a check, relying on the export attribute that binds this
        /// renderer to BrarelioScrollView.
        /// </summary>
        private void HandleOnSwipeToBottom(object sender, EventArgs e)
        {
            ((BrarelioScrollView)Element).OnSwipeToBottom();
        }
    }
}
