// Stand-in for Android.Content.Res.Resources, Configuration and Android.Util.DisplayMetrics
// (Mono.Android). Resource ids are the app's Resource.designer.cs constants; colours are read
// from the app's Resources/values/*.xml.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Emulator;
using Android.Util;

namespace Android.Content.Res
{
    [Flags]
    public enum UiMode
    {
        TypeNormal = 0x01,
        NightNo = 0x10,
        NightYes = 0x20,
        NightMask = 0x30,
        TypeMask = 0x0f
    }

    public class Configuration : Java.Lang.Object
    {
        public Configuration()
        {
        }

        public Configuration(Configuration other)
        {
            FontScale = other.FontScale;
            UiMode = other.UiMode;
            Locale = other.Locale;
        }

        public float FontScale { get; set; }

        public UiMode UiMode { get; set; }

        public Java.Util.Locale Locale { get; set; }

        /// <summary>Leaves every field undefined (night mode, locale) but font scale 1.</summary>
        public void SetToDefaults()
        {
            FontScale = 1f;
            UiMode = 0;
            Locale = null;
        }

        // Copies the fields the other configuration defines.
        internal void UpdateFrom(Configuration delta)
        {
            if (delta.FontScale > 0)
                FontScale = delta.FontScale;
            if ((delta.UiMode & UiMode.TypeMask) != 0)
                UiMode = (UiMode & ~UiMode.TypeMask) | (delta.UiMode & UiMode.TypeMask);
            if ((delta.UiMode & UiMode.NightMask) != 0)
                UiMode = (UiMode & ~UiMode.NightMask) | (delta.UiMode & UiMode.NightMask);
            if (delta.Locale != null)
                Locale = delta.Locale;
        }
    }

    public class Resources : Java.Lang.Object
    {
        public Resources(Configuration configuration)
        {
            Configuration = configuration;
        }

        public Configuration Configuration { get; }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>The name of a resource id, e.g. "toolbar" for Resource.Id.toolbar.</summary>
        public string GetResourceEntryName(int resid) => Find(resid).Name;

        /// <summary>
        /// defPackage is ignored and name must be a bare entry name; Android also resolves the
        /// "package:type/entry" form.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var type = Phone.App.ResourceClass?.GetNestedTypes().FirstOrDefault(t => t.Name.Equals(defType, StringComparison.OrdinalIgnoreCase));
            var field = type?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return field != null ? (int)field.GetValue(null) : 0;
        }

        /// <summary>
        /// The theme and the configuration are ignored: colours come only from the plain values
        /// folder, so unlike Android a values-night colour is never chosen in night mode.
        /// </summary>
        public Android.Graphics.Color GetColor(int id, Theme theme) =>
            Android.Graphics.Color.ParseColor(ColorValue(GetResourceEntryName(id), id));

        // A colour of the app's values files; "@color/name" refers to another.
        static string ColorValue(string name, int id)
        {
            var folder = Path.Combine(Phone.App.ResourceDirectory ?? "", "values");
            var value = Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*.xml")
                    .SelectMany(f => XDocument.Load(f).Root.Elements("color"))
                    .FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value.Trim()
                : null;
            if (value == null)
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return value.StartsWith("@color/") ? ColorValue(value.Substring("@color/".Length), id) : value;
        }

        static FieldInfo Find(int resid)
        {
            var field = Phone.App.ResourceClass?.GetNestedTypes()
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == resid);
            return field ?? throw new NotFoundException("Resource ID #0x" + resid.ToString("x"));
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        public class Theme : Java.Lang.Object
        {
            internal Theme(Resources resources)
            {
                Resources = resources;
            }

            public Resources Resources { get; }
        }
    }
}

namespace Android.Util
{
    /// <summary>A phone screen of 1080 by 1920 pixels at density 3 (360 by 640 dp).</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Fixed numbers whatever the configuration; on Android these describe the actual display.
        /// </summary>
        public int HeightPixels => 1920;

        public float Density => 3;
    }
}
