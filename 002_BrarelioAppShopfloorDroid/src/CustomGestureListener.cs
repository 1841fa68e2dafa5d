/*
 * Raises OnSwipeToBottom when a fling moves down the screen both far enough and fast enough.
 */
using Android.Views;
using System;

using System.Diagnostics.CodeAnalysis;

namespace Brarelio.App.Shopfloor.Droid
{
    [ExcludeFromCodeCoverage]
    public class CustomGestureListener : GestureDetector.SimpleOnGestureListener
    {
        public event EventHandler OnSwipeToBottom;

        private static readonly int SWIPE_THRESHOLD = 200;
        private static readonly int SWIPE_VELOCITY_THRESHOLD = 100;
        private MotionEvent _LastOnDownEvent = null;

        public override bool OnDown(MotionEvent e)
        {
            // Kept so that OnFling still has a start point when it is given a null first event.
            _LastOnDownEvent = e;
            return true;
        }

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            if (e1 == null)
                e1 = _LastOnDownEvent;

            float diffY = e2.GetY() - e1.GetY();
            // Example: a down at Y=100 and a lift at Y=350 give a diffY of 250, which is above
            // 200, so a vertical speed over 100 in either direction fires the event. An upward
            // fling gives a negative diffY and never fires.
            if (diffY > SWIPE_THRESHOLD && Math.Abs(velocityY) > SWIPE_VELOCITY_THRESHOLD)
            {
                OnSwipeToBottom?.Invoke(this, null);
            }

            return base.OnFling(e1, e2, velocityX, velocityY);
        }
    }
}
