// Stand-in for the renderer bases of Xamarin.Forms.Platform.Android (IVisualElementRenderer,
// VisualElementRenderer, CollectionViewRenderer, ScrollViewRenderer, FastRenderers.LabelRenderer,
// AppCompat.NavigationPageRenderer). The platform creates one for each element on the screen
// whose type an [assembly: ExportRenderer] line names; it hears the element's property changes,
// and a touch on the element goes through its DispatchTouchEvent.
using System.ComponentModel;
using Android.Content;
using AndroidX.AppCompat.Graphics.Drawable;
using AndroidX.AppCompat.Widget;

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable, System.IDisposable
    {
        VisualElement Element { get; }

        global::Android.Views.View View { get; }

        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        global::Android.Views.View IVisualElementRenderer.View => this;

        public void SetElement(VisualElement element)
        {
            if (Element != null)
                Element.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            if (Element != null)
                Element.PropertyChanged += OnElementPropertyChanged;
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
                Element.PropertyChanged -= OnElementPropertyChanged;
            base.Dispose(disposing);
        }
    }

    public class CollectionViewRenderer : VisualElementRenderer<ItemsView>
    {
        public CollectionViewRenderer(Context context) : base(context)
        {
        }
    }

    public class ScrollViewRenderer : VisualElementRenderer<ScrollView>
    {
        public ScrollViewRenderer(Context context) : base(context)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android.FastRenderers
{
    public class LabelRenderer : VisualElementRenderer<Label>
    {
        public LabelRenderer(Context context) : base(context)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    /// <summary>Holds the app's toolbar (the id "toolbar" of the app's resources) with the
    /// navigation button and its drawer arrow.</summary>
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context)
        {
            var toolbar = new Toolbar(context) { Id = context.Resources.GetIdentifier("toolbar", "id", context.PackageName) };
            toolbar.AddView(new global::Android.Widget.ImageButton(context) { Drawable = new DrawerArrowDrawable(context) });
            AddView(toolbar);
        }
    }
}
