/*
 * XAML markup extension that turns the resource key in Text into its string for the current UI
 * culture. If no entry exists it falls back to the key itself. The ResourceManager is created
 * lazily and shared, over the same resource base name that AppResources reads.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.Common.App.Login.Localization
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private const string RESOURCE_ID = "Brarelio.Common.App.Login.Localization.AppResources";

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null Text gives an empty string and skips the lookup.
            if (Text == null)
            {
                return "";
            }
            CultureInfo ci = CultureInfo.CurrentUICulture;
            string translation = Resmgr.Value.GetString(Text, ci);

            // An unknown key, for example "FOO", is shown as "FOO".
            if (translation == null)
            {
                translation = Text;
            }
            return translation;
        }

        private static readonly Lazy<ResourceManager> Resmgr = new Lazy<ResourceManager>(
            () => new ResourceManager(
                RESOURCE_ID, typeof (TranslateExtension).GetTypeInfo().Assembly));
    }
}
