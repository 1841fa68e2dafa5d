// Stand-in for Android.App.Application and Android.App.Service (Mono.Android).
using Android.Content;
using Android.Content.Res;
using Android.Emulator;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        /// <summary>The app's application context.</summary>
        public static Context Context => Phone.Application;

        internal Resources BaseResources => BaseContext.Resources;

        public virtual void OnCreate()
        {
        }
    }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate()
        {
        }

        internal void PerformCreate()
        {
            Attach(new ContextImpl(new Resources(new Configuration(Phone.SystemConfiguration))));
            OnCreate();
        }
    }
}
