// Stand-in for Android.Content.Intent and ActivityFlags (Mono.Android).
using System;
using System.Collections.Generic;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        readonly Dictionary<string, object> _Extras = new Dictionary<string, object>();

        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// The context argument is ignored and Component holds the activity's Type, whereas
        /// Android's Component is a ComponentName built from the context's package and the class.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; private set; }

        public string Type { get; set; }

        public string Package { get; set; }

        /// <summary>The activity class an explicit intent names.</summary>
        public Type Component { get; }

        public ActivityFlags Flags { get; private set; }

        /// <summary>
        /// Type is left as it was, unlike Android, where setting the data clears any type set
        /// before.
        /// </summary>
        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            _Extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            _Extras[name] = value;
            return this;
        }

        public bool HasExtra(string name) => _Extras.ContainsKey(name);

        public string GetStringExtra(string name) => _Extras.TryGetValue(name, out var value) ? value as string : null;

        internal Intent Copy()
        {
            var copy = Component != null ? new Intent(null, Component) : new Intent(Action);
            copy.Action = Action;
            copy.Data = Data;
            copy.Type = Type;
            copy.Package = Package;
            copy.Flags = Flags;
            foreach (var extra in _Extras)
                copy._Extras[extra.Key] = extra.Value;
            return copy;
        }
    }
}
