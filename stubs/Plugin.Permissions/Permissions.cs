// Stand-in for Plugin.Permissions (CrossPermissions, IPermissions, CameraPermission,
// PermissionStatus, PermissionsImplementation): a request checks the permission and, when it is
// not granted, asks the user through the system prompt of the current activity; the activity
// hands the answer to OnRequestPermissionsResult, which completes the request.
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new();
    }
}

namespace Plugin.Permissions
{
    public abstract class BasePermission
    {
        // The Android permissions this one stands for.
        internal abstract string[] AndroidPermissions { get; }
    }

    public class CameraPermission : BasePermission
    {
        internal override string[] AndroidPermissions => new[] { "android.permission.CAMERA" };
    }

    public static class CrossPermissions
    {
        static readonly Lazy<IPermissions> s_Implementation = new Lazy<IPermissions>(() =>
#if __ANDROID__
            PermissionsImplementation.Current
#else
            null
#endif
        );

        public static IPermissions Current =>
            s_Implementation.Value ?? throw new NotImplementedException("This functionality is not implemented in the portable version of this assembly. You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.");
    }

#if __ANDROID__
    public class PermissionsImplementation : IPermissions
    {
        const int PermissionCode = 25;
        TaskCompletionSource<PermissionStatus> _Pending;

        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            var names = new T().AndroidPermissions;
            var activity = Xamarin.Essentials.Platform.CurrentActivity;
            if (activity == null)
                return Task.FromResult(PermissionStatus.Unknown);
            if (names.All(n => activity.CheckSelfPermission(n) == Android.Content.PM.Permission.Granted))
                return Task.FromResult(PermissionStatus.Granted);

            _Pending = new TaskCompletionSource<PermissionStatus>();
            activity.RequestPermissions(names, PermissionCode);
            return _Pending.Task;
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode != PermissionCode || _Pending == null)
                return;
            var pending = _Pending;
            _Pending = null;
            pending.TrySetResult(grantResults.All(r => r == Android.Content.PM.Permission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied);
        }
    }
#endif
}
