// Stand-in for Android.App.AlertDialog and its Builder (Mono.Android): a system window over the
// activity, answered by a tap on one of its buttons.
using System;
using Android.Content;
using Android.Emulator;

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.App
{
    public class AlertDialog : Java.Lang.Object, IWindow
    {
        string _Title;
        string _Message;
        string _PositiveText;
        string _NegativeText;
        EventHandler<DialogClickEventArgs> _Positive;
        EventHandler<DialogClickEventArgs> _Negative;
        bool _Cancelable = true;
        Context _Context;

        public object Owner => _Context;

        /// <summary>
        /// Posts the showing to the main looper, so the window appears only after the call returns;
        /// Android shows the dialog within the call.
        /// </summary>
        public void Show() => new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => Phone.ShowWindow(this));

        public void Dismiss() => new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => Phone.CloseWindow(this));

        void IWindow.Draw(Screen screen)
        {
            screen.Line("dialog: " + _Title);
            screen.Depth++;
            if (!string.IsNullOrEmpty(_Message))
                screen.Line(_Message);
            if (_PositiveText != null)
                screen.Line(_PositiveText, new Target { Tap = () => Click(_Positive, -1) });
            if (_NegativeText != null)
                screen.Line(_NegativeText, new Target { Tap = () => Click(_Negative, -2) });
            screen.Depth--;
        }

        void IWindow.OnBack()
        {
            if (_Cancelable)
                Phone.CloseWindow(this);
        }

        void Click(EventHandler<DialogClickEventArgs> handler, int which)
        {
            Phone.CloseWindow(this);
            handler?.Invoke(this, new DialogClickEventArgs(which));
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog _Dialog = new AlertDialog();

            public Builder(Context context)
            {
                _Dialog._Context = context;
            }

            public Builder SetTitle(string title)
            {
                _Dialog._Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _Dialog._Message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _Dialog._PositiveText = text;
                _Dialog._Positive = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _Dialog._NegativeText = text;
                _Dialog._Negative = handler;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _Dialog._Cancelable = cancelable;
                return this;
            }

            /// <summary>
            /// Hands back the builder's single dialog on every call, unlike Android, whose Create
            /// builds a new dialog each time.
            /// </summary>
            public AlertDialog Create() => _Dialog;

            public AlertDialog Show()
            {
                _Dialog.Show();
                return _Dialog;
            }
        }
    }
}
