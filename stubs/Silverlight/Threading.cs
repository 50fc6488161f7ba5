// Stand-in for the Silverlight 2 runtime, namespace System.Windows.Threading: the dispatcher's queue and timers,
// run on real time when the plug-in (Plugin.Wait) runs the dispatcher.
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly Queue<Action> _queue = new Queue<Action>();

        internal readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();

        public void BeginInvoke(Action action)
        {
            _queue.Enqueue(action);
        }

        // Runs the queued work and, until the given time (none when null), the timers as they fall due.
        internal void Run(DateTime? until)
        {
            while (true)
            {
                while (_queue.Count > 0)
                {
                    Application.Raise(_queue.Dequeue());
                }

                var next = Timers.OrderBy(t => t.Due).FirstOrDefault(t => t.Due <= until);
                if (next == null)
                {
                    break;
                }
                Sleep(next.Due);
                next.Fire();
            }
            Sleep(until);
        }

        private static void Sleep(DateTime? until)
        {
            var time = until - DateTime.Now;
            if (time > TimeSpan.Zero)
            {
                Thread.Sleep(time.Value);
            }
        }
    }

    public class DispatcherTimer
    {
        internal DateTime Due;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            Due = DateTime.Now + Interval;
            var timers = Deployment.Current.Dispatcher.Timers;
            if (!timers.Contains(this))
            {
                timers.Add(this);
            }
        }

        public void Stop()
        {
            Deployment.Current.Dispatcher.Timers.Remove(this);
        }

        internal void Fire()
        {
            Due = DateTime.Now + Interval;
            Application.Raise(() => Tick?.Invoke(this, EventArgs.Empty));
        }
    }
}
