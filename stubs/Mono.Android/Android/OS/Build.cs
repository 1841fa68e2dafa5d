// Stand-in for Android.OS.Build (Mono.Android): the phone runs API level 33.
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        O = 26,
        Tiramisu = 33
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}
