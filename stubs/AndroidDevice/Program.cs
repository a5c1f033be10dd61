// Stand-in for the device's part: starts the app's launcher activity (the one marked
// MainLauncher) on the Android stand-in and keeps it running until the activity finishes or
// standard input ends, printing one line when a page appears, a dialog shows or an intent or URI
// is started.
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.StandIn;

Phone.Log += line => Console.WriteLine(line);

var activity = Phone.Start(Phone.FindLauncher(Assembly.Load("Cyvilio.Droid")));

var input = Task.Run(() =>
{
    while (Console.In.ReadLine() != null)
    {
    }
});

while (!activity.IsFinishing && !input.IsCompleted)
{
    Thread.Sleep(100);
}
