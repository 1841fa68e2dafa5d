// Stand-in for the phone: installs the app its AndroidManifest.xml describes, starts the launcher
// activity on the main looper thread, and plays the touch screen through standard input and
// output. After each action it waits until the app is idle, prints the screen and a line ">".
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Emulator;
using Android.OS;
using Newtonsoft.Json.Linq;

namespace AndroidDevice
{
    static class Program
    {
        const string Usage = "usage: tap N | type N TEXT | return N | toggle N | swipe up|down|left|right [N] | scroll N | back | camera IMAGE | push JSON-FILE | token TEXT | notifications | open-notification N | share SUBJECT TEXT | network on|off | dark on|off | notify on|off | quit";

        static Looper s_MainLooper;

        // The screen goes to standard output; what the app itself writes to the console goes to
        // standard error, as an app's console goes to the phone's log.
        static readonly TextWriter s_Screen = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };

        static int Main(string[] args)
        {
            Console.SetOut(Console.Error);
            string data = null;
            var locale = "en-US";
            var options = new Dictionary<string, string>();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": data = Path.GetFullPath(args[i + 1]); break;
                    case "--locale": locale = args[i + 1]; break;
                    case "--install": Phone.InstalledPackages.Add(args[i + 1]); break;
                    case "--dark":
                    case "--notify":
                    case "--network":
                    case "--camera":
                        options[args[i]] = args[i + 1];
                        break;
                    default:
                        Console.Error.WriteLine("options: --data DIR --locale NAME --dark on|off --notify on|off --network on|off --camera IMAGE --install PACKAGE");
                        return 2;
                }
            }
            // Without --data, app data goes to a fresh temporary folder that is deleted when the
            // command loop ends, so unlike on a phone, nothing the app stores survives to the next
            // run.
            var temporary = data == null;
            data = data ?? Path.Combine(Path.GetTempPath(), "androiddevice-" + Guid.NewGuid().ToString("N"));

            // The locale also becomes the default .NET culture of threads that set none of their
            // own, so formatting in app code follows it.
            var culture = new CultureInfo(locale);
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            AppPackage app;
            try
            {
                app = Manifest.Read(AppContext.BaseDirectory);
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception.Message);
                return 1;
            }
            if (app.LauncherActivity == null)
            {
                Console.Error.WriteLine("The manifest declares no launcher activity (action MAIN, category LAUNCHER).");
                return 1;
            }
            HttpWatch.Start();
            StartMainThread();

            try
            {
                OnMain(() =>
                {
                    Phone.SetLocale(locale);
                    // Unless the options say otherwise, the device starts in light mode with
                    // notifications and network on.
                    Phone.NightMode = options.TryGetValue("--dark", out var dark) && dark == "on";
                    Phone.NotificationsEnabled = !options.TryGetValue("--notify", out var notify) || notify == "on";
                    Phone.NetworkConnected = !options.TryGetValue("--network", out var network) || network == "on";
                    if (options.TryGetValue("--camera", out var camera))
                        Phone.CameraPicture = Path.GetFullPath(camera);
                    Phone.Boot(app, data);
                    // The launch intent carries action MAIN and the NewTask flag but no LAUNCHER
                    // category, unlike the intent a home screen sends.
                    var launch = new Intent(null, app.LauncherActivity.Type) { Action = Intent.ActionMain };
                    Phone.StartActivity(launch.AddFlags(ActivityFlags.NewTask));
                });
                PrintScreen(null);

                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length == 0)
                        continue;
                    if (line == "quit")
                        break;
                    var words = Split(line);
                    if (!Known(words))
                    {
                        s_Screen.Write(Usage + "\n>\n");
                        continue;
                    }
                    string reply = null;
                    OnMain(() => reply = Act(words));
                    PrintScreen(reply);
                }
            }
            finally
            {
                if (temporary && Directory.Exists(data))
                    Directory.Delete(data, true);
            }
            Environment.Exit(0);
            return 0;
        }

        static void StartMainThread()
        {
            using (var ready = new ManualResetEventSlim())
            {
                // The looper runs on a thread made here, not on the process's first thread, which
                // reads commands instead; as a background thread, it never keeps the process
                // alive.
                var thread = new Thread(() =>
                {
                    Looper.PrepareMainLooper();
                    s_MainLooper = Looper.MainLooper;
                    ready.Set();
                    Looper.Loop();
                }) { IsBackground = true, Name = "main" };
                thread.Start();
                ready.Wait();
            }
        }

        // Runs an action on the main thread and waits for it; its exception is reported on the
        // screen like any other.
        static void OnMain(Action action)
        {
            using (var done = new ManualResetEventSlim())
            {
                new Handler(s_MainLooper).Post(() =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
        }

        static void PrintScreen(string reply)
        {
            WaitIdle();
            string screen = null;
            OnMain(() => screen = Phone.Draw());
            var output = new StringBuilder();
            if (reply != null)
                output.Append(reply).Append('\n');
            output.Append(screen).Append(">\n");
            s_Screen.Write(output.ToString());
        }

        // Idle: the main looper is empty, no thread-pool work runs or waits (while a dialog is shown
        // such work may wait for its answer, so it does not count), no HTTP request is
        // out, and no timer started since the last screen is pending (timers are waited for at
        // most 3 s, so a long-lived one started meanwhile does not hold the screen); all of that
        // for 100 ms in a row. At most 30 s.
        static long s_TimerBaseline = Timer.ActiveCount;

        static void WaitIdle()
        {
            var start = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (start.Elapsed < TimeSpan.FromSeconds(30))
            {
                ThreadPool.GetMaxThreads(out var maxWorkers, out _);
                ThreadPool.GetAvailableThreads(out var freeWorkers, out _);
                var busy = !s_MainLooper.Queue.IsIdle
                    || (maxWorkers - freeWorkers > 0 && !Phone.WaitsForUser)
                    || ThreadPool.PendingWorkItemCount > 0
                    || HttpWatch.InFlight > 0
                    || (Timer.ActiveCount > s_TimerBaseline && start.Elapsed < TimeSpan.FromSeconds(3));
                if (busy)
                    quiet.Restart();
                else if (quiet.ElapsedMilliseconds >= 100)
                    break;
                Thread.Sleep(10);
            }
            s_TimerBaseline = Timer.ActiveCount;
        }

        static readonly Dictionary<string, int> Arity = new Dictionary<string, int>
        {
            ["tap"] = 2, ["type"] = 3, ["return"] = 2, ["toggle"] = 2, ["swipe"] = 2, ["scroll"] = 2, ["back"] = 1,
            ["camera"] = 2, ["push"] = 2, ["token"] = 2, ["notifications"] = 1, ["open-notification"] = 2,
            ["share"] = 3, ["network"] = 2, ["dark"] = 2, ["notify"] = 2
        };

        static bool Known(List<string> words)
        {
            if (!Arity.TryGetValue(words[0], out var arity) || words.Count < arity)
                return false;
            var onOff = words[0] == "network" || words[0] == "dark" || words[0] == "notify";
            if (onOff && words[1] != "on" && words[1] != "off")
                return false;
            if (words[0] == "swipe" && !new[] { "up", "down", "left", "right" }.Contains(words[1]))
                return false;
            var numbered = new[] { "tap", "type", "return", "toggle", "scroll", "open-notification" };
            return !numbered.Contains(words[0]) || int.TryParse(words[1], out _);
        }

        // Words split at blanks; "double quotes" keep blanks in one word. The last word of type,
        // token and share runs to the end of the line.
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var limit = line.StartsWith("type ") || line.StartsWith("share ") ? 3 : line.StartsWith("token ") || line.StartsWith("camera ") || line.StartsWith("push ") ? 2 : int.MaxValue;
            var i = 0;
            while (i < line.Length)
            {
                while (i < line.Length && line[i] == ' ')
                    i++;
                if (i >= line.Length)
                    break;
                string word;
                if (line[i] == '"')
                {
                    var end = line.IndexOf('"', i + 1);
                    end = end < 0 ? line.Length : end;
                    word = line.Substring(i + 1, end - i - 1);
                    i = end + 1;
                }
                else if (words.Count == limit - 1)
                {
                    word = line.Substring(i);
                    i = line.Length;
                }
                else
                {
                    var end = line.IndexOf(' ', i);
                    end = end < 0 ? line.Length : end;
                    word = line.Substring(i, end - i);
                    i = end;
                }
                words.Add(word);
            }
            return words;
        }

        // One action on the main thread; returns a line to print above the screen, or null.
        static string Act(List<string> words)
        {
            switch (words[0])
            {
                case "back":
                    Phone.Back();
                    return null;
                case "camera":
                    Phone.CameraPicture = Path.GetFullPath(words[1]);
                    return null;
                case "push":
                    var data = JObject.Parse(File.ReadAllText(words[1])).Properties()
                        .ToDictionary(p => p.Name, p => p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Newtonsoft.Json.Formatting.None));
                    Phone.DeliverMessage(data);
                    return null;
                case "token":
                    Phone.DeliverToken(words[1]);
                    return null;
                case "notifications":
                    var list = new StringBuilder("notifications: " + Phone.Notifications.Count);
                    for (var n = 0; n < Phone.Notifications.Count; n++)
                        list.Append($"\n  [{n + 1}] {Screen.Flatten(Phone.Notifications[n].Notification.ToString())}");
                    return list.ToString();
                case "open-notification":
                    return Phone.OpenNotification(int.Parse(words[1])) ? null : "no notification " + words[1];
                case "share":
                    Phone.Share(words[1], words[2]);
                    return null;
                case "network":
                    Phone.NetworkConnected = words[1] == "on";
                    return null;
                case "dark":
                    Phone.NightMode = words[1] == "on";
                    return null;
                case "notify":
                    Phone.NotificationsEnabled = words[1] == "on";
                    return null;
            }

            Target target;
            if (words[0] == "swipe" && words.Count < 3)
            {
                // A swipe without a number goes to the first target, counting from 1, that accepts
                // a swipe; the search stops at the first number GetTarget returns null for, or
                // after 1000.
                target = Enumerable.Range(1, 1000).Select(Phone.GetTarget).TakeWhile(t => t != null).FirstOrDefault(t => t.Swipe != null);
                if (target == null)
                    return "nothing to swipe";
                target.Swipe(words[1]);
                return null;
            }
            var number = int.Parse(words[0] == "swipe" ? words[2] : words[1]);
            target = Phone.GetTarget(number);
            Action act = null;
            switch (words[0])
            {
                case "tap": act = target?.Tap; break;
                case "type": act = target?.Type == null ? null : (Action)(() => target.Type(words[2])); break;
                case "return": act = target?.Return; break;
                case "toggle": act = target?.Toggle; break;
                case "scroll": act = target?.Scroll; break;
                case "swipe": act = target?.Swipe == null ? null : (Action)(() => target.Swipe(words[1])); break;
            }
            if (act == null)
                return $"[{number}] takes no {words[0]}";
            act();
            return null;
        }
    }

    // Counts the HTTP requests the app has out, from the HTTP client's diagnostic events.
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int s_InFlight;

        public static int InFlight => Volatile.Read(ref s_InFlight);

        public static void Start() => DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

        public void OnNext(DiagnosticListener listener)
        {
            // Only requests that HttpClient's handler reports to this listener are counted, so
            // traffic sent any other way never holds the screen back.
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref s_InFlight);
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                Interlocked.Decrement(ref s_InFlight);
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}
