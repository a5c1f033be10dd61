// Stands in for Android.OS (Bundle, the main Looper and Handler), Android.Net.Uri, Android.Text,
// Android.Util.Log and Android.Webkit. The main looper is one thread running posted actions in
// order of their due time; it is the main thread's SynchronizationContext.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Android.StandIn;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public sealed class Looper : Java.Lang.Object
    {
        static readonly Lazy<Looper> main = new Lazy<Looper>(() => new Looper());

        readonly PriorityQueue<Action, (long due, long seq)> queue = new PriorityQueue<Action, (long, long)>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly Thread thread;
        long seq;

        Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static Looper MainLooper => main.Value;

        internal bool IsCurrentThread => Thread.CurrentThread == thread;

        internal void Post(Action action, long delayMillis = 0)
        {
            lock (queue)
            {
                queue.Enqueue(action, (clock.ElapsedMilliseconds + System.Math.Max(0, delayMillis), seq++));
                Monitor.Pulse(queue);
            }
        }

        void Loop()
        {
            var context = new MainThreadContext(this);
            while (true)
            {
                Action next;
                lock (queue)
                {
                    while (true)
                    {
                        if (!queue.TryPeek(out next, out var key))
                        {
                            Monitor.Wait(queue);
                            continue;
                        }
                        long wait = key.due - clock.ElapsedMilliseconds;
                        if (wait <= 0)
                        {
                            queue.Dequeue();
                            break;
                        }
                        Monitor.Wait(queue, (int)System.Math.Min(wait, int.MaxValue));
                    }
                }
                SynchronizationContext.SetSynchronizationContext(context);
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    Phone.Crash(e);
                }
            }
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            readonly Looper looper;

            public MainThreadContext(Looper looper) => this.looper = looper;

            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Phone.Run(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler(Looper looper) : Java.Lang.Object
    {
        public bool Post(Action action)
        {
            looper.Post(action);
            return true;
        }
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        /// <summary>
        /// Parse(null) here gives a Uri whose ToString is null, where Android's Uri.parse throws
        /// NullPointerException.
        /// </summary>
        public static Uri Parse(string uriString) => new StringUri(uriString);

        sealed class StringUri(string text) : Uri
        {
            public override string ToString() => text;
        }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        TextVariationPassword = 128
    }

    public static class TextUtils
    {
        public sealed class TruncateAt : Java.Lang.Object
        {
            public static readonly TruncateAt Start = new TruncateAt();
            public static readonly TruncateAt End = new TruncateAt();
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Writes to the debug output and always returns 0, where Android's Log.i writes to logcat
        /// and returns the number of bytes written.
        /// </summary>
        public static int Info(string tag, string msg)
        {
            System.Diagnostics.Debug.WriteLine(tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Webkit
{
    public static class URLUtil
    {
        public static bool IsHttpsUrl(string url) => url != null && url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
    }
}
