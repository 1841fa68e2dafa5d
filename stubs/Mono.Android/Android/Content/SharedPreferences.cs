// Stand-in for Android.Content.ISharedPreferences (Mono.Android): each preferences file is
// <data folder>/shared_prefs/<name>.xml in Android's own format, written on Apply/Commit, so
// it survives a restart of the app.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Emulator;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    public interface ISharedPreferences
    {
        bool Contains(string key);

        string GetString(string key, string defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor Remove(string key);

        ISharedPreferencesEditor Clear();

        bool Commit();

        void Apply();
    }

    sealed class SharedPreferencesFile : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferencesFile> s_Open = new Dictionary<string, SharedPreferencesFile>();
        readonly string _Path;
        readonly Dictionary<string, string> _Values;

        SharedPreferencesFile(string path)
        {
            _Path = path;
            _Values = File.Exists(path)
                ? XDocument.Load(path).Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value)
                : new Dictionary<string, string>();
        }

        // One instance per file, as on Android, so every reader sees every write at once.
        public static SharedPreferencesFile Open(string name)
        {
            var path = Path.Combine(Phone.DataDirectory, "shared_prefs", name + ".xml");
            lock (s_Open)
            {
                if (!s_Open.TryGetValue(path, out var file))
                    s_Open[path] = file = new SharedPreferencesFile(path);
                return file;
            }
        }

        public bool Contains(string key)
        {
            lock (_Values)
                return _Values.ContainsKey(key);
        }

        public string GetString(string key, string defValue)
        {
            lock (_Values)
                return _Values.TryGetValue(key, out var value) ? value : defValue;
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        void Write(bool clear, Dictionary<string, string> changes)
        {
            lock (_Values)
            {
                if (clear)
                    _Values.Clear();
                foreach (var change in changes)
                {
                    if (change.Value == null)
                        _Values.Remove(change.Key);
                    else
                        _Values[change.Key] = change.Value;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(_Path));
                new XDocument(new XElement("map", _Values.Select(v => new XElement("string", new XAttribute("name", v.Key), v.Value)))).Save(_Path);
            }
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferencesFile _File;
            readonly Dictionary<string, string> _Changes = new Dictionary<string, string>();
            bool _Clear;

            public Editor(SharedPreferencesFile file)
            {
                _File = file;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                _Changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                _Changes[key] = null;
                return this;
            }

            public ISharedPreferencesEditor Clear()
            {
                _Clear = true;
                return this;
            }

            /// <summary>
            /// Gives true whenever the write does not throw, where Android returns false on a
            /// failed write. Unlike Android, the pending edits and the clear request stay, so
            /// committing this editor again repeats them.
            /// </summary>
            public bool Commit()
            {
                _File.Write(_Clear, _Changes);
                return true;
            }

            /// <summary>
            /// Writes the file at once on the calling thread, unlike Android, which updates memory
            /// at once and writes to disk in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}
