// Stand-in for Xamarin.Essentials.MainThread: the Android main looper.
using System;
using System.Threading.Tasks;
#if __ANDROID__
using Android.OS;
#endif

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread
        {
            get
            {
#if __ANDROID__
                return Looper.MyLooper() == Looper.MainLooper;
#else
                throw new NotImplementedInReferenceAssemblyException();
#endif
            }
        }

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
            {
                action();
                return;
            }
#if __ANDROID__
            new Handler(Looper.MainLooper).Post(action);
#endif
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            if (IsMainThread)
            {
                action();
                return Task.CompletedTask;
            }

            var completion = new TaskCompletionSource<bool>();
            BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action();
                    completion.TrySetResult(true);
                }
                catch (Exception exception)
                {
                    completion.TrySetException(exception);
                }
            });
            return completion.Task;
        }
    }
}
