// Stand-in for Xamarin.Essentials.DeviceDisplay: the main display's size in pixels.
#if __ANDROID__
using Android.App;
#endif

namespace Xamarin.Essentials
{
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double height)
        {
            Height = height;
        }

        public double Height { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
#if __ANDROID__
                return new DisplayInfo(Application.Context.Resources.DisplayMetrics.HeightPixels);
#else
                throw new NotImplementedInReferenceAssemblyException();
#endif
            }
        }
    }
}
