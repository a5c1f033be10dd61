// Starts the stand-in for the tracking web API: dotnet run --project stubs/TrackingServer -- PORT
// Runs until its input ends or Ctrl+C.
using System;
using System.Threading;

var server = TrackingServer.Server.Start(int.Parse(args[0]));
Console.WriteLine("Tracking stand-in listening on http://127.0.0.1:" + server.Port + "/gps/api.aspx");
var done = new ManualResetEventSlim();
Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); }) { IsBackground = true }.Start();
done.Wait();
server.Stop();
