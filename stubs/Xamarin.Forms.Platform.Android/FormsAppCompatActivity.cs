// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: loads the Forms
// Application, starts it with the activity, hands it the back key and shows its pages on the
// phone's text screen.
using Android.Emulator;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity, IScreenContent
    {
        Application _Application;
        TextScreen _Screen;
        bool _Started;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            if (!Forms.IsInitialized)
                throw new System.InvalidOperationException("Call Forms.Init (Activity, Bundle) before LoadApplication.");
            _Application = application;
            Xamarin.Forms.Application.Current = application;
            _Screen = new TextScreen(this, application);
            // Pages are drawn here as text by an idle handler on the main looper, whereas
            // Xamarin.Forms on Android builds native views for them.
            Looper.MainLooper.Queue.AddIdleHandler(_Screen);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (_Application == null)
                return;
            if (_Started)
                _Application.SendResume();
            else
                _Application.SendStart();
            _Started = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (_Started)
                _Application?.SendSleep();
        }

        protected override void OnDestroy()
        {
            _Screen?.Close();
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            if (_Screen != null && _Screen.Back())
                return;
            base.OnBackPressed();
        }

        void IScreenContent.Draw(Screen screen)
        {
            if (_Screen == null)
                screen.Line("activity: " + GetType().Name);
            else
                _Screen.Draw(screen);
        }
    }
}
