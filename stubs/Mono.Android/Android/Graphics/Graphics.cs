// Stand-in for Android.Graphics.Color, Bitmap, BitmapFactory and Drawable (Mono.Android). A
// bitmap decoded from a resource keeps the drawable's name, which the notification list shows.
using System;
using System.Globalization;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int _Argb;

        public Color(int argb)
        {
            _Argb = argb;
        }

        public int ToArgb() => _Argb;

        public static implicit operator int(Color color) => color._Argb;

        /// <summary>Parses #RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            var hex = colorString.TrimStart('#');
            if (hex.Length != 6 && hex.Length != 8)
                throw new ArgumentException("Unknown color");
            var value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return new Color((int)(hex.Length == 6 ? 0xFF000000 | value : value));
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(string name)
        {
            Name = name;
        }

        internal string Name { get; }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeResource(Resources res, int id) => new Bitmap(res.GetResourceEntryName(id));
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }
}
