// Stand-in only: the phone itself. The device program and the tests start the app, act as the
// user and read what the platform was asked to do through this class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.StandIn
{
    public static class Phone
    {
        static readonly object gate = new object();
        static readonly List<AlertDialog> dialogs = new List<AlertDialog>();
        static readonly List<Intent> intents = new List<Intent>();
        static readonly List<Uri> uris = new List<Uri>();
        static readonly List<Exception> crashes = new List<Exception>();

        /// <summary>The app's private files folder.</summary>
        public static string FilesDir { get; set; } = Path.Combine(AppContext.BaseDirectory, "files");

        public static Activity CurrentActivity { get; private set; }

        /// <summary>The dialog on top, or null.</summary>
        public static AlertDialog Dialog { get { lock (gate) return dialogs.LastOrDefault(); } }

        public static IReadOnlyList<Intent> StartedIntents { get { lock (gate) return intents.ToArray(); } }

        public static IReadOnlyList<Uri> OpenedUris { get { lock (gate) return uris.ToArray(); } }

        public static IReadOnlyList<Exception> Crashes { get { lock (gate) return crashes.ToArray(); } }

        /// <summary>One line per page appeared, dialog shown, intent started, URI opened or crash.</summary>
        public static event Action<string> Log;

        public static Type FindLauncher(Assembly assembly) =>
            assembly.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
                && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        /// <summary>Creates the activity and runs its OnCreate on the main thread, as the launcher does.</summary>
        public static Activity Start(Type activityType)
        {
            Android.Runtime.ResourceIdManager.UpdateIdValues();
            Activity activity = null;
            Input(() =>
            {
                activity = (Activity)Activator.CreateInstance(activityType);
                CurrentActivity = activity;
                activity.OnCreate(null);
            });
            return activity;
        }

        /// <summary>Runs the action on the main thread and waits; its exception is rethrown here.</summary>
        public static void Run(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Looper.MainLooper.Post(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static T Run<T>(Func<T> func)
        {
            T result = default;
            Run(() => { result = func(); });
            return result;
        }

        /// <summary>Presses the hardware back button.</summary>
        public static void PressBack() => Input(() => CurrentActivity?.OnBackPressed());

        /// <summary>Finishes the running activity and forgets dialogs, intents, URIs and crashes; the main thread stays.</summary>
        public static void Reset()
        {
            Run(() => CurrentActivity?.Finish());
            lock (gate)
            {
                CurrentActivity = null;
                dialogs.Clear();
                intents.Clear();
                uris.Clear();
                crashes.Clear();
            }
        }

        /// <summary>A user's action on the main thread: what escapes it is a crash, and is rethrown to the caller too.</summary>
        internal static void Input(Action action)
        {
            try
            {
                Run(action);
            }
            catch (Exception e)
            {
                Crash(e);
                throw;
            }
        }

        internal static void Crash(Exception e)
        {
            lock (gate)
                crashes.Add(e);
            Write($"crash: {e.GetType().FullName}: {e.Message}");
        }

        internal static void Showing(AlertDialog dialog)
        {
            lock (gate)
                dialogs.Add(dialog);
            Write($"dialog: {dialog.Title} [{string.Join(", ", dialog.Items.Concat(dialog.Buttons))}]");
        }

        internal static void Dismissed(AlertDialog dialog)
        {
            lock (gate)
                dialogs.Remove(dialog);
        }

        internal static void Started(Intent intent)
        {
            lock (gate)
                intents.Add(intent);
            Write($"intent: {intent.Action} {intent.Data} {intent.Package}");
        }

        internal static void Opened(Uri uri)
        {
            lock (gate)
                uris.Add(uri);
            Write($"uri: {uri}");
        }

        internal static void Write(string line) => Log?.Invoke(line);
    }
}
