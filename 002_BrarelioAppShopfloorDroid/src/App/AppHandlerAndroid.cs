/*
 * Opens a companion app chosen by linking type, handing it parameters as a deep-link query string,
 * or opens its store page when the app is not installed. The assembly attribute registers the
 * class with the Xamarin.Forms dependency service, and the launch runs through the main activity's
 * shared instance.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Brarelio.App.Shopfloor.Common.App;
using AppHandler = Brarelio.App.Shopfloor.Common.AppHandler;
using Brarelio.App.Shopfloor.Droid.App;

[assembly: Xamarin.Forms.Dependency(typeof(AppHandlerAndroid))]

namespace Brarelio.App.Shopfloor.Droid.App
{
    public class AppHandlerAndroid : Activity, IAppHandler
    {
        public Dictionary<string, string> LinkingParams { get; set; }

        /// <summary>
        /// The link starts as a base ending in "?", and each pair is appended as "key=value&amp;"
        /// before the last character is cut off, so {a:1, b:2} gives "...?a=1&amp;b=2". An empty
        /// but non-null dictionary loses the "?" itself. Keys and values are concatenated
        /// unchanged.
        /// </summary>
        public void LaunchApp(AppHandler.AppLinkingType appLinkingType, Dictionary<string, string> linkingParams = null)
        {
            string packageName = null;
            var linkingUri = string.Empty;
            switch (appLinkingType)
            {
                case AppHandler.AppLinkingType.Shopfloor:
                    packageName = "velbefen.Mobile.TIGmobile";
                    linkingUri = "https://brarelio.app.shopfloor?";
                    break;
                case AppHandler.AppLinkingType.Logbook:
                    packageName = "velbefen.Mobile.Logbook";
                    linkingUri = "https://brarelio.app.logbook?";
                    break;
            }

            // GetLaunchIntentForPackage returns null when the package is not installed, which
            // selects the store branch below.
            var launchIntent = Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(packageName);
            if (launchIntent != null)
            {
                try
                {
                    if (linkingParams != null)
                    {
                        foreach (var param in linkingParams)
                        {
                            linkingUri += param.Key + "=" + param.Value + "&";
                        }

                        linkingUri = linkingUri.Substring(0, linkingUri.Length - 1);
                    }

                    var deepLinkUri = Android.Net.Uri.Parse(linkingUri);
                    launchIntent.SetData(deepLinkUri);
                }
                catch (System.Exception exception)
                {
                    // A failure while building or setting the URI is only logged, and the app is
                    // still launched without data.
                    System.Console.WriteLine(exception);
                }
            }
            else
            {
                launchIntent = new Intent(Intent.ActionView);
                // NewTask is set because this intent is not derived from the installed app's
                // launch intent.
                launchIntent.AddFlags(ActivityFlags.NewTask);
                launchIntent.SetData(Android.Net.Uri.Parse("market://details?id=" + packageName));
            }

            // MainActivity.Instance must already be set, otherwise this line throws.
            MainActivity.Instance.StartActivity(launchIntent);
        }
    }
}
