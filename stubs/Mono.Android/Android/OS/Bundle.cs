// Stand-in for Android.OS.Bundle (Mono.Android): saved instance state, handed on unread.
namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }
}
