// Not an Android API: the installed app as its AndroidManifest.xml declares it, read by the
// device console (stubs/AndroidDevice).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.Emulator
{
    public sealed class AppPackage
    {
        public string PackageName { get; set; }

        public string Label { get; set; }

        public string VersionName { get; set; }

        public long VersionCode { get; set; }

        public Type ApplicationType { get; set; }

        /// <summary>The app's generated Resource class (Resource.designer.cs).</summary>
        public Type ResourceClass { get; set; }

        /// <summary>The app's Resources folder (values/*.xml are read for colours).</summary>
        public string ResourceDirectory { get; set; }

        public List<ComponentInfo> Activities { get; } = new List<ComponentInfo>();

        public List<ComponentInfo> Services { get; } = new List<ComponentInfo>();

        public ComponentInfo LauncherActivity =>
            Activities.FirstOrDefault(a => a.Filters.Any(f => f.Actions.Contains(Intent.ActionMain) && f.Categories.Contains(Intent.CategoryLauncher)));

        public ComponentInfo FindService(string action) =>
            Services.FirstOrDefault(s => s.Filters.Any(f => f.Actions.Contains(action)));
    }

    /// <summary>An activity or service of the manifest with its intent filters.</summary>
    public sealed class ComponentInfo
    {
        public Type Type { get; set; }

        public bool HandlesUiMode { get; set; }

        public List<IntentFilterInfo> Filters { get; } = new List<IntentFilterInfo>();

        internal bool Accepts(Intent intent) =>
            Filters.Any(f => f.Actions.Contains(intent.Action) && (f.MimeType == null || f.MimeType == intent.Type));
    }

    public sealed class IntentFilterInfo
    {
        public List<string> Actions { get; } = new List<string>();

        public List<string> Categories { get; } = new List<string>();

        public string MimeType { get; set; }
    }
}
