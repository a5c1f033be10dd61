/*
 * Repeats a callback on the Xamarin device timer and runs it once immediately on Start. Stop
 * cancels the running loop by swapping in a fresh cancellation source, so a later Start begins a
 * new loop that is independent of the old one.
 */
using Xamarin.Forms;
using System;
using System.Threading;

namespace Shared.Services
{
    public class MyTimer
    {
        private readonly TimeSpan timespan;
        private readonly Action callback;
        private CancellationTokenSource cancellation;

        public MyTimer(TimeSpan timespan, Action callback)
        {
            this.timespan = timespan;
            this.callback = callback;
            this.cancellation = new CancellationTokenSource();
        }

        public void Start()
        {
            // The loop keeps this instance, so the swap in Stop ends it at its next tick.
            var cts = this.cancellation; // safe copy
            callback(); //run once at start
            Device.StartTimer(timespan, () =>
            {
                if (cts.IsCancellationRequested) return false;
                callback();
                return true;
            });
        }

        public void Stop()
        {

            Interlocked.Exchange(ref cancellation, new CancellationTokenSource()).Cancel();
        }
    }

}
