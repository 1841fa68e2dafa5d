// Stand-in for the phone's package installer: reads the app's AndroidManifest.xml (package,
// version, label, activities and services with their intent filters) and finds each component's
// class in the app's assemblies by its name.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Emulator;

namespace AndroidDevice
{
    static class Manifest
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public static AppPackage Read(string directory)
        {
            var path = Path.Combine(directory, "AndroidManifest.xml");
            if (!File.Exists(path))
                throw new FileNotFoundException("No app installed: the device's output holds no AndroidManifest.xml (see AppProject in AndroidDevice.csproj).", path);
            var appAssembly = Assembly.Load(typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "AppAssembly").Value);
            var root = XDocument.Load(path).Root;
            var application = root.Element("application");
            var app = new AppPackage
            {
                PackageName = (string)root.Attribute("package"),
                VersionName = (string)root.Attribute(AndroidNs + "versionName"),
                VersionCode = long.TryParse((string)root.Attribute(AndroidNs + "versionCode"), out var code) ? code : 1,
                ResourceDirectory = Path.Combine(directory, "Resources"),
                ResourceClass = ResourceClass(appAssembly)
            };
            app.Label = Text((string)application?.Attribute(AndroidNs + "label"), app.ResourceDirectory) ?? app.PackageName;
            var applicationName = (string)application?.Attribute(AndroidNs + "name");
            if (applicationName != null)
                app.ApplicationType = Find(applicationName, app.PackageName, appAssembly);

            foreach (var element in application?.Elements() ?? Enumerable.Empty<XElement>())
            {
                // Only activity and service elements are read; receivers and providers, which
                // Android also registers from the manifest, are skipped.
                if (element.Name != "activity" && element.Name != "service")
                    continue;
                var info = new ComponentInfo
                {
                    Type = Find((string)element.Attribute(AndroidNs + "name"), app.PackageName, appAssembly),
                    HandlesUiMode = ((string)element.Attribute(AndroidNs + "configChanges") ?? "").Split('|').Contains("uiMode")
                };
                foreach (var filter in element.Elements("intent-filter"))
                {
                    // Only the mimeType of a filter's first data element is kept, whereas Android
                    // matches against every data element in the filter.
                    var filterInfo = new IntentFilterInfo { MimeType = (string)filter.Element("data")?.Attribute(AndroidNs + "mimeType") };
                    filterInfo.Actions.AddRange(filter.Elements("action").Select(a => (string)a.Attribute(AndroidNs + "name")));
                    filterInfo.Categories.AddRange(filter.Elements("category").Select(c => (string)c.Attribute(AndroidNs + "name")));
                    info.Filters.Add(filterInfo);
                }
                (element.Name == "activity" ? app.Activities : app.Services).Add(info);
            }
            return app;
        }

        // A manifest class name (".Name" is relative to the package) is the .NET type of that
        // full name; the Java package may be lower case.
        static Type Find(string name, string package, Assembly appAssembly)
        {
            if (name.StartsWith("."))
                name = package + name;
            return appAssembly.GetTypes().FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase))
                ?? throw new TypeLoadException($"The manifest names {name}, which {appAssembly.GetName().Name} does not hold.");
        }

        static Type ResourceClass(Assembly appAssembly)
        {
            var designer = appAssembly.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
            return designer != null
                ? appAssembly.GetType(designer.FullName)
                : appAssembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
        }

        // A literal, or "@string/name" from the app's values.
        static string Text(string value, string resources)
        {
            if (value == null || !value.StartsWith("@string/"))
                return value;
            var name = value.Substring("@string/".Length);
            var values = Path.Combine(resources, "values");
            // Only the default values folder is searched, so locale folders such as values-fr,
            // which Android would prefer for the device locale, are ignored.
            return Directory.Exists(values)
                ? Directory.GetFiles(values, "*.xml").SelectMany(f => XDocument.Load(f).Root.Elements("string")).FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value
                : null;
        }
    }
}
