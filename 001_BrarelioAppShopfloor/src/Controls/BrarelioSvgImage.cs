/*
 * SkiaSharp canvas that draws an SVG embedded resource, fitted and centred, as a silhouette in one
 * colour. Changes to Source, Color, the binding context or the allocated size invalidate the
 * surface. OnPaintSurface then reloads and redraws the SVG.
 */
using System;
using System.IO;
using System.Reflection;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.Controls
{
    public class BrarelioSvgImage : SKCanvasView
    {
        /// <summary>
        /// Manifest resource name, looked up in the assembly that contains this control.
        /// </summary>
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(BrarelioSvgImage), null, BindingMode.TwoWay, propertyChanged: OnPropertyChanged);
        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(BrarelioSvgImage), new Color(), BindingMode.TwoWay, propertyChanged: OnPropertyChanged);
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        private static void OnPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as BrarelioSvgImage)?.InvalidateSurface();
        }

        #region Overrides
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            InvalidateSurface();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        /// <summary>
        /// Clearing first means an empty Source leaves a blank surface. Any exception while loading
        /// or drawing is caught and written to the console, so a bad resource name shows nothing
        /// instead of crashing.
        /// </summary>
        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);

            try
            {
                var canvas = e.Surface.Canvas;
                canvas.Clear();

                if (string.IsNullOrEmpty(Source)) return;

                using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(Source))
                {
                    var svg = new SKSvg();
                    svg.Load(stream);

                    // Sizes here are in surface pixels, not device-independent units.
                    var info = e.Info;

                    //Translate picture to the canvas center
                    canvas.Translate(info.Width / 2f, info.Height / 2f);

                    //Retrieve basic SVG info
                    SKRect bounds = svg.ViewBox;

                    //Calculate scaling factor and scale canvas
                    float xRatio = info.Width / bounds.Width;
                    float yRatio = info.Height / bounds.Height;
                    // The smaller ratio keeps the aspect ratio: a 200 by 100 pixel surface with a
                    // 50 by 50 view box gives ratios 4 and 2, so scale 2 draws a 100 by 100
                    // picture centred horizontally.
                    float ratio = Math.Min(xRatio, yRatio);
                    canvas.Scale(ratio);

                    //Translate the picture toward bounds center
                    canvas.Translate(-bounds.MidX, -bounds.MidY);

                    //Draw the picture with target used color
                    using (var paint = new SKPaint())
                    {
                        // SrcIn with a solid colour replaces every drawn pixel's colour with Color
                        // while keeping the SVG's alpha; the colour reaches SkiaSharp through its
                        // hex string.
                        paint.ColorFilter = SKColorFilter.CreateBlendMode(SKColor.Parse(Color.ToHex()), SKBlendMode.SrcIn);
                        canvas.DrawPicture(svg.Picture, paint);
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine("OnPaintSurface Exception: " + exception);
            }
        }
        #endregion
    }
}
