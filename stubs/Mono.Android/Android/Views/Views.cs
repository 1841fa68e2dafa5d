// Stand-in for Android.Views.View, ViewGroup, MotionEvent and GestureDetector (Mono.Android):
// touch events reach a view through DispatchTouchEvent; the gesture detector turns a down,
// moves and an up into OnDown and OnFling with the velocity in pixels per second.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Resources Resources => Context.Resources;

        public const int NoId = -1;

        public int Id { get; set; } = NoId;

        public virtual bool DispatchTouchEvent(MotionEvent e) => OnTouchEvent(e);

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        /// <summary>
        /// Always passes changed as true and keeps no bounds, unlike Android, which stores the
        /// frame and passes true only when it differs from the last layout.
        /// </summary>
        public void Layout(int l, int t, int r, int b) => OnLayout(true, l, t, r, b);

        protected virtual void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        /// <summary>
        /// A view still at NoId matches a lookup for NoId here, while Android returns null for that
        /// id.
        /// </summary>
        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal virtual View Find(int id) => Id == id ? this : null;

        /// <summary>Told when a view comes onto the screen and leaves it.</summary>
        public interface IOnAttachStateChangeListener
        {
            void OnViewAttachedToWindow(View attachedView);

            void OnViewDetachedFromWindow(View detachedView);
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> _Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _Children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _Children.Count ? _Children[index] : null;

        public void AddView(View child) => _Children.Add(child);

        internal override View Find(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in _Children)
            {
                var found = child.Find(id);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2
    }

    public enum MetaKeyStates
    {
        None = 0
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        readonly float _X;
        readonly float _Y;

        MotionEvent(long downTime, long eventTime, MotionEventActions action, float x, float y)
        {
            EventTime = eventTime;
            Action = action;
            _X = x;
            _Y = y;
        }

        public long EventTime { get; }

        public MotionEventActions Action { get; }

        /// <summary>
        /// downTime and metaState are dropped, unlike Android's event, which keeps both.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState) =>
            new MotionEvent(downTime, eventTime, action, x, y);

        public float GetX() => _X;

        public float GetY() => _Y;
    }

    public class GestureDetector : Java.Lang.Object
    {
        // Android's minimum fling velocity for a density of 3 (50 dp/s).
        const float MinimumFlingVelocity = 150;
        readonly IOnGestureListener _Listener;
        MotionEvent _Down;
        MotionEvent _Previous;

        public GestureDetector(Context context, IOnGestureListener listener)
        {
            _Listener = listener;
        }

        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    _Down = _Previous = e;
                    return _Listener.OnDown(e);
                case MotionEventActions.Move:
                    // Each move is reported as a scroll, with none of the touch-slop threshold of
                    // Android's detector.
                    var handled = _Previous != null && _Listener.OnScroll(_Down, e, _Previous.GetX() - e.GetX(), _Previous.GetY() - e.GetY());
                    _Previous = e;
                    return handled;
                case MotionEventActions.Up:
                    if (_Down == null)
                        return false;
                    // The stroke's mean velocity from the down event.
                    var seconds = Math.Max(1, e.EventTime - _Down.EventTime) / 1000f;
                    var velocityX = (e.GetX() - _Down.GetX()) / seconds;
                    var velocityY = (e.GetY() - _Down.GetY()) / seconds;
                    var down = _Down;
                    _Down = _Previous = null;
                    if (Math.Abs(velocityX) > MinimumFlingVelocity || Math.Abs(velocityY) > MinimumFlingVelocity)
                        return _Listener.OnFling(down, e, velocityX, velocityY);
                    // Any up below fling speed counts as a tap, however far the finger moved;
                    // Android reports a tap only within the touch slop.
                    return _Listener.OnSingleTapUp(e);
                default:
                    return false;
            }
        }

        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);

            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);

            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);

            bool OnSingleTapUp(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnDown(MotionEvent e) => false;

            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;

            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;

            public virtual bool OnSingleTapUp(MotionEvent e) => false;
        }
    }
}
