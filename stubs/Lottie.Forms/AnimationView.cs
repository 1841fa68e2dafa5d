// Stand-in for Lottie.Forms.AnimationView: holds the animation (an asset name) and its play
// settings; its accessibility name, which the device's screen prints, is the animation's name.
using Xamarin.Forms;

namespace Lottie.Forms
{
    public enum RepeatMode
    {
        Restart,
        Reverse,
        Infinite
    }

    /// <summary>
    /// Draws and plays nothing, unlike Lottie, which renders the animation through a platform
    /// renderer; here the play settings are only stored.
    /// </summary>
    public class AnimationView : View
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(object), typeof(AnimationView), propertyChanged: (b, o, n) => AutomationProperties.SetName(b, n?.ToString()));

        public static readonly BindableProperty IsAnimatingProperty =
            BindableProperty.Create(nameof(IsAnimating), typeof(bool), typeof(AnimationView), false);

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(AnimationView), true);

        public static readonly BindableProperty RepeatModeProperty =
            BindableProperty.Create(nameof(RepeatMode), typeof(RepeatMode), typeof(AnimationView), RepeatMode.Restart);

        public object Animation
        {
            get => GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        public bool IsAnimating
        {
            get => (bool)GetValue(IsAnimatingProperty);
            set => SetValue(IsAnimatingProperty, value);
        }

        public bool AutoPlay
        {
            get => (bool)GetValue(AutoPlayProperty);
            set => SetValue(AutoPlayProperty, value);
        }

        public RepeatMode RepeatMode
        {
            get => (RepeatMode)GetValue(RepeatModeProperty);
            set => SetValue(RepeatModeProperty, value);
        }
    }
}
