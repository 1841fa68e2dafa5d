// Stand-in for Acr.UserDialogs (UserDialogs, IUserDialogs): alert and confirm dialogs whose
// tasks complete with the user's tap. On Android they are alert dialogs of the activity given
// to Init.
using System;
using System.Threading;
using System.Threading.Tasks;
#if __ANDROID__
using Android.App;
#endif

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
    }

    public static class UserDialogs
    {
        static IUserDialogs s_Instance;

        public static IUserDialogs Instance =>
            s_Instance ?? throw new ArgumentException("[Acr.UserDialogs] This is the bait library, not the platform library. You must call UserDialogs.Init in your main application project");

#if __ANDROID__
        public static void Init(Activity activity)
        {
            s_Instance = new UserDialogsImpl(activity);
        }

        sealed class UserDialogsImpl : IUserDialogs
        {
            readonly Activity _Activity;

            public UserDialogsImpl(Activity activity)
            {
                _Activity = activity;
            }

            public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null) =>
                Show(message, title, okText ?? "Ok", null);

            public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null) =>
                Show(message, title, okText ?? "Ok", cancelText ?? "Cancel");

            Task<bool> Show(string message, string title, string okText, string cancelText)
            {
                var answer = new TaskCompletionSource<bool>();
                _Activity.RunOnUiThread(() =>
                {
                    var builder = new AlertDialog.Builder(_Activity)
                        .SetTitle(title)
                        .SetMessage(message)
                        .SetCancelable(false)
                        .SetPositiveButton(okText, (s, e) => answer.TrySetResult(true));
                    if (cancelText != null)
                        builder.SetNegativeButton(cancelText, (s, e) => answer.TrySetResult(false));
                    builder.Show();
                });
                return answer.Task;
            }
        }
#endif
    }
}
