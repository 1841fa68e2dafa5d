// Not an Android API: the phone's screen as text. Every element a finger can act on gets a
// number [N] with the actions it takes; a window under the topmost one is drawn unnumbered.
using System;
using System.Collections.Generic;
using System.Text;

namespace Android.Emulator
{
    public sealed class Screen
    {
        readonly StringBuilder _Text = new StringBuilder();

        internal List<Target> Targets { get; } = new List<Target>();

        public bool Interactive { get; set; } = true;

        public int Depth { get; set; }

        public void Line(string text)
        {
            _Text.Append(' ', Depth * 2).Append(Flatten(text)).Append('\n');
        }

        /// <summary>A line for an element a finger can act on: numbered while the window takes touches.</summary>
        public void Line(string text, Target target)
        {
            if (target == null || !Interactive)
            {
                Line(text);
                return;
            }
            Targets.Add(target);
            Line($"[{Targets.Count}] {text}");
        }

        // A line break inside a text is written as \n, so each element stays on one line.
        public static string Flatten(string text) =>
            (text ?? string.Empty).Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");

        public override string ToString() => _Text.ToString();
    }

    /// <summary>What a numbered element does for each console action; null where it takes none.</summary>
    public sealed class Target
    {
        public Action Tap { get; set; }

        public Action<string> Type { get; set; }

        public Action Return { get; set; }

        public Action Toggle { get; set; }

        public Action<string> Swipe { get; set; }

        public Action Scroll { get; set; }
    }

    /// <summary>An activity that draws its own content (the Forms platform's activity).</summary>
    public interface IScreenContent
    {
        void Draw(Screen screen);
    }

    /// <summary>A system window over the activity: a dialog or a permission prompt.</summary>
    public interface IWindow
    {
        object Owner { get; }

        void Draw(Screen screen);

        void OnBack();
    }
}
