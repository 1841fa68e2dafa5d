/*
 * XAML markup extension that turns its Text key into a string from the AppResources resources for
 * the current UI culture. The resource manager is created once, on the first lookup. A null key
 * gives an empty string.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Brarelio.App.Shopfloor.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Localization
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
	{
		const string RESOURCE_ID = "Brarelio.App.Shopfloor.Localization.AppResources";

		static readonly Lazy<ResourceManager> Resmgr = new Lazy<ResourceManager>(
			() => new ResourceManager(
				RESOURCE_ID,
				typeof(TranslateExtension).GetTypeInfo().Assembly));

		public string Text { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			if (Text == null) {
				return "";
			}

			CultureInfo ci = CultureInfo.CurrentUICulture;

			// Return the translated text for a key in our resource file.
			var translation = Resmgr.Value.GetString(Text, ci);

			// A key with no entry shows the raw key on screen instead of a blank.
			if (translation == null)
			{
				translation = Text;
			}
		
			return translation;
		}
	}
}
