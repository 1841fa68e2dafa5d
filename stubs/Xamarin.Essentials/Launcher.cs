// Stand-in for Xamarin.Essentials.Launcher: opens an address with an ACTION_VIEW intent.
using System;
using System.Threading.Tasks;
#if __ANDROID__
using Android.App;
using Android.Content;
#endif

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
#if __ANDROID__
            var intent = new Intent(Intent.ActionView);
            intent.SetData(Android.Net.Uri.Parse(uri.OriginalString));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
            return Task.CompletedTask;
#else
            throw new NotImplementedInReferenceAssemblyException();
#endif
        }
    }
}
