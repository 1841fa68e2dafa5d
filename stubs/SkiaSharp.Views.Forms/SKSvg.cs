// Stand-in for SkiaSharp.Extended.Svg.SKSvg: loads an SVG document with Svg.Skia.
using System.IO;

namespace SkiaSharp.Extended.Svg
{
    public class SKSvg
    {
        readonly global::Svg.Skia.SKSvg _Svg = new global::Svg.Skia.SKSvg();

        public SKPicture Picture => _Svg.Picture;

        /// <summary>The document's view box: the bounds of the recorded picture.</summary>
        public SKRect ViewBox => _Svg.Picture?.CullRect ?? SKRect.Empty;

        public SKPicture Load(Stream stream) => _Svg.Load(stream);
    }
}
