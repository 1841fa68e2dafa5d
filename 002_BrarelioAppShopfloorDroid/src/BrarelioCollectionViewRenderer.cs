/*
 * Renders BrarelioCollectionView on Android and passes each touch through a GestureDetector
 * alongside normal scrolling. When CustomGestureListener reports a downward fling, it is forwarded
 * to the Forms element's OnSwipeToBottom. The listener and detector are created together in the
 * constructor.
 */
using Android.Content;
using Android.Views;
using System;
using Brarelio.App.Shopfloor.Controls;

using System.Diagnostics.CodeAnalysis;
using Brarelio.App.Shopfloor.Droid;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BrarelioCollectionView), typeof(BrarelioCollectionViewRenderer))]

namespace Brarelio.App.Shopfloor.Droid
{
    [ExcludeFromCodeCoverage]
    public class BrarelioCollectionViewRenderer : Xamarin.Forms.Platform.Android.CollectionViewRenderer
    {
        private readonly CustomGestureListener _Listener;
        private readonly GestureDetector _Detector;

        public BrarelioCollectionViewRenderer(Context context) : base(context)
        {
            _Listener = new CustomGestureListener();
            _Detector = new GestureDetector(context, _Listener);
            _Listener.OnSwipeToBottom += HandleOnSwipeToBottom;
        }

        /// <summary>
        /// The detector sees the event first, then the base view still scrolls. Returning true
        /// claims the gesture, so later move and up events keep arriving here.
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
            _ = base.OnTouchEvent(ev);
            return _Detector != null && _Detector.OnTouchEvent(ev);
        }

        private void HandleOnSwipeToBottom(object sender, EventArgs e)
        {
            ((BrarelioCollectionView)Element).OnSwipeToBottom();
        }
    }
}
