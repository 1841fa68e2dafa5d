/*
 * Recolors the toolbar's drawer and back arrow to match the app theme each time the navigation
 * page lays out. Each OnLayout pass asks the dependency service for the theme manager and picks
 * the light or dark PrimaryVariant color. It then walks the toolbar's direct children and applies
 * that color to every ImageButton that shows a DrawerArrowDrawable.
 */
using Android.Content;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.Graphics.Drawable;
using Android.Graphics;
using Android.Widget;
using Brarelio.App.Shopfloor.Common.Dependency;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using View = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using ImageButton = Android.Widget.ImageButton;

using System.Diagnostics.CodeAnalysis;
using Brarelio.App.Shopfloor.Droid;

[assembly: ExportRenderer(typeof(NavigationPage), typeof(CustomNavigationPageRenderer))]

// Ignore Spelling: App
namespace Brarelio.App.Shopfloor.Droid
{
    [ExcludeFromCodeCoverage]
    public class CustomNavigationPageRenderer : NavigationPageRenderer
    {
        public CustomNavigationPageRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// This runs after the base layout so the toolbar and its buttons already exist. Because
        /// the theme is read again on every layout, a theme change takes effect at the next layout
        /// pass.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            
            IDependencyService dependencyService = Xamarin.Forms.DependencyService.Get<IDependencyService>();
            IThemeManager themeManager = dependencyService.Get<IThemeManager>();            

            var toolbarIconColor = Resources.GetColor(Resource.Color.PrimaryVariant, Context.Theme);
            if (themeManager.Theme == Theme.Dark)
            {
                toolbarIconColor = Resources.GetColor(Resource.Color.PrimaryVariant_Dark, Context.Theme);
            }

            // For toolbar arrows
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            // Only the toolbar's direct children are checked, so nested views keep their own arrow
            // colors.
            for (var i = 0; i < toolbar.ChildCount; i++)
            {
                var child = toolbar.GetChildAt(i);
                if (child is ImageButton iButton)
                {
                    if (iButton.Drawable is DrawerArrowDrawable arrow)
                    {
                        arrow.Color = toolbarIconColor;
                    }
                }
            }
        }
    }
}
