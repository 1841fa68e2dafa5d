/*
 * Platform names for comparing with the GetRuntimePlatform result.
 */
namespace Brarelio.App.Shopfloor.Common.Device
{
    public static class Device
    {
        public const string ANDROID = "Android";
        public const string IOS = "iOS";
        public const string UWP = "UWP";
    }
}
