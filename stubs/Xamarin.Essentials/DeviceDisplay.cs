// Stand-in for Xamarin.Essentials.DeviceDisplay: the main display's height in pixels and its density.
#if __ANDROID__
using Android.App;
#endif

namespace Xamarin.Essentials
{
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double height, double density)
        {
            Height = height;
            Density = density;
        }

        public double Height { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
#if __ANDROID__
                var metrics = Application.Context.Resources.DisplayMetrics;
                return new DisplayInfo(metrics.HeightPixels, metrics.Density);
#else
                throw new NotImplementedInReferenceAssemblyException();
#endif
            }
        }
    }
}
