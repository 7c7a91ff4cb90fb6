// Stands in for the phone behind the Android framework: the main thread with its message queue and the app's work
// off it, the activity stack with its life cycle, open dialogs, toasts, notifications, broadcasts, network state and
// the data folder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;

[assembly: InternalsVisibleTo("Device")]

namespace Android.Runtime
{
    internal sealed class Phone : SynchronizationContext
    {
        private static readonly AsyncLocal<Phone> app = new AsyncLocal<Phone>(Entered);
        private readonly object gate = new object();
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly List<KeyValuePair<DateTime, Action>> delayed = new List<KeyValuePair<DateTime, Action>>();
        private readonly Thread thread;
        private IWebProxy onlineProxy;
        private int operations;
        private int running;
        private bool busy;
        private bool stopped;

        internal static new Phone Current { get; private set; }

        internal readonly List<Activity> Stack = new List<Activity>();
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        internal readonly List<string> Toasts = new List<string>();
        internal readonly SortedDictionary<int, Notification> Notifications = new SortedDictionary<int, Notification>();
        internal readonly List<Exception> Crashes = new List<Exception>();
        internal readonly Dictionary<string, SharedPreferences> Preferences = new Dictionary<string, SharedPreferences>();
        internal readonly Dictionary<string, List<Type>> Receivers = new Dictionary<string, List<Type>>();
        internal Menu ContextMenu;
        internal Application Application;
        internal ResourceTable Resources;
        internal string DataFolder;
        internal bool NetworkConnected = true;

        private Phone()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
        }

        /// <summary>Boots the phone with the app: the [Application] class first, then the MainLauncher activity.</summary>
        internal static Phone Start(Assembly app, string dataFolder)
        {
            var phone = new Phone { DataFolder = dataFolder };
            Current = phone;
            System.IO.Directory.CreateDirectory(dataFolder);
            phone.Resources = new ResourceTable(app);
            phone.thread.Start();
            phone.Run(() =>
            {
                var types = app.GetTypes();
                var appType = types.FirstOrDefault(t => t.IsDefined(typeof(ApplicationAttribute), false)) ?? typeof(Application);
                foreach (var t in types.Where(t => t.IsDefined(typeof(BroadcastReceiverAttribute), false)))
                {
                    foreach (var filter in t.GetCustomAttributes<IntentFilterAttribute>())
                    {
                        foreach (var action in filter.Actions)
                        {
                            if (!phone.Receivers.TryGetValue(action, out var list))
                            {
                                phone.Receivers[action] = list = new List<Type>();
                            }
                            list.Add(t);
                        }
                    }
                }
                phone.Application = (Application)Activator.CreateInstance(appType);
                phone.Application.OnCreate();
                var launcher = types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                phone.Launch(null, new Intent(phone.Application, launcher), -1);
            });
            return phone;
        }

        internal void Stop()
        {
            lock (gate)
            {
                // The app's work off the main thread is let end first, with the network as the app left it.
                for (var end = DateTime.UtcNow.AddSeconds(60); Background && DateTime.UtcNow < end; )
                {
                    Monitor.Wait(gate, 50);
                }
            }
            if (!NetworkConnected)
            {
                WebRequest.DefaultWebProxy = onlineProxy;
            }
            lock (gate)
            {
                stopped = true;
                Monitor.PulseAll(gate);
            }
        }

        #region Main thread

        internal bool OnMainThread => Thread.CurrentThread == thread;

        private void Loop()
        {
            SetSynchronizationContext(this);
            app.Value = this;
            while (true)
            {
                Action next;
                lock (gate)
                {
                    while (queue.Count == 0 && !stopped)
                    {
                        var due = delayed.Count == 0 ? DateTime.MaxValue : delayed.Min(d => d.Key);
                        if (due <= DateTime.UtcNow)
                        {
                            Promote();
                            continue;
                        }
                        Monitor.Wait(gate, due == DateTime.MaxValue ? Timeout.Infinite : (int)Math.Min(int.MaxValue, (due - DateTime.UtcNow).TotalMilliseconds + 1));
                    }
                    if (stopped)
                    {
                        return;
                    }
                    next = queue.Dequeue();
                    busy = true;
                }
                Execute(next);
                lock (gate)
                {
                    busy = false;
                    Monitor.PulseAll(gate);
                }
            }
        }

        private void Promote()
        {
            var first = delayed.OrderBy(d => d.Key).First();
            delayed.Remove(first);
            queue.Enqueue(first.Value);
        }

        /// <summary>Runs one message; an exception escaping the app is raised to AndroidEnvironment and kept as a crash.</summary>
        private void Execute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Crashes.Add(ex);
                try
                {
                    AndroidEnvironment.Raise(ex);
                }
                catch (Exception inner)
                {
                    Crashes.Add(inner);
                }
            }
        }

        internal void Enqueue(Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        internal void EnqueueDelayed(Action action, long delayMillis)
        {
            lock (gate)
            {
                delayed.Add(new KeyValuePair<DateTime, Action>(DateTime.UtcNow.AddMilliseconds(delayMillis), action));
                Monitor.PulseAll(gate);
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Enqueue(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            Run(() => d(state));
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref operations);
        }

        public override void OperationCompleted()
        {
            lock (gate)
            {
                operations--;
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs an action on the main thread and waits for it.</summary>
        internal void Run(Action action)
        {
            if (OnMainThread)
            {
                action();
                return;
            }
            var done = new ManualResetEventSlim();
            Enqueue(() =>
            {
                try
                {
                    Execute(action);
                }
                finally
                {
                    done.Set();
                }
            });
            done.Wait();
        }

        /// <summary>
        /// Waits until the queue is empty; with <paramref name="settle"/> also until the app's work off the main thread
        /// has ended, bringing delayed messages forward instead of waiting out their delay.
        /// </summary>
        internal bool WaitIdle(TimeSpan timeout, bool settle)
        {
            var end = DateTime.UtcNow + timeout;
            DateTime? quiet = null;
            lock (gate)
            {
                while (true)
                {
                    if (queue.Count == 0 && !busy)
                    {
                        if (!settle)
                        {
                            return true;
                        }
                        if (!Background)
                        {
                            if (delayed.Count == 0)
                            {
                                // A thread the app has just started or woken counts as running only once it runs, so
                                // the quiet has to last a moment.
                                quiet = quiet ?? DateTime.UtcNow;
                                if (DateTime.UtcNow - quiet >= TimeSpan.FromMilliseconds(50))
                                {
                                    return true;
                                }
                                Monitor.Wait(gate, 10);
                                continue;
                            }
                            Promote();
                            Monitor.PulseAll(gate);
                        }
                    }
                    quiet = null;
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                    {
                        return false;
                    }
                    Monitor.Wait(gate, left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
                }
            }
        }

        private bool Background => Volatile.Read(ref operations) > 0 || running > 0;

        /// <summary>
        /// The app's work off the main thread carries the phone in its execution context: a pool thread running it
        /// counts the background workers it starts as the phone's operations, and a thread the app starts itself
        /// counts as running until it ends, except while it rests in its loop.
        /// </summary>
        private static void Entered(AsyncLocalValueChangedArgs<Phone> change)
        {
            if (!change.ThreadContextChanged)
            {
                return;
            }
            var own = !Thread.CurrentThread.IsThreadPoolThread;
            if (change.CurrentValue != null)
            {
                SetSynchronizationContext(new OffMainThread(change.CurrentValue, own));
            }
            if (own)
            {
                (change.CurrentValue ?? change.PreviousValue).Running(change.CurrentValue != null ? 1 : -1);
            }
        }

        private void Running(int change)
        {
            lock (gate)
            {
                running += change;
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>The synchronization context of the app's work off the main thread; completions go to the pool.</summary>
        private sealed class OffMainThread : SynchronizationContext
        {
            private readonly Phone phone;

            internal OffMainThread(Phone phone, bool own)
            {
                this.phone = phone;
                if (own)
                {
                    SetWaitNotificationRequired();
                }
            }

            public override void OperationStarted()
            {
                phone.OperationStarted();
            }

            public override void OperationCompleted()
            {
                phone.OperationCompleted();
            }

            public override int Wait(IntPtr[] waitHandles, bool waitAll, int millisecondsTimeout)
            {
                // The thread rests only where its start method itself waits (its loop), not in a wait inside its work.
                if (new System.Diagnostics.StackTrace(1).GetFrames().Count(f => f.GetMethod()?.DeclaringType?.Assembly != typeof(object).Assembly) != 1)
                {
                    return base.Wait(waitHandles, waitAll, millisecondsTimeout);
                }
                phone.Running(-1);
                try
                {
                    return base.Wait(waitHandles, waitAll, millisecondsTimeout);
                }
                finally
                {
                    phone.Running(1);
                }
            }
        }

        #endregion

        #region Activities

        internal Activity Top => Stack.LastOrDefault(a => !a.Finishing);

        internal void StartActivity(Activity caller, Intent intent, int requestCode)
        {
            Enqueue(() => Launch(caller, intent, requestCode));
        }

        private void Launch(Activity caller, Intent intent, int requestCode)
        {
            var type = intent.Component;
            var singleTop = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == Android.Content.PM.LaunchMode.SingleTop;
            var live = Stack.Where(a => !a.Finishing).ToList();
            var existing = live.LastOrDefault(a => a.GetType() == type);
            if ((intent.Flags & ActivityFlags.ClearTop) != 0 && existing != null)
            {
                foreach (var above in live.Skip(live.IndexOf(existing) + 1))
                {
                    above.Finishing = true;
                }
                existing.Finishing = !singleTop;
            }
            if (singleTop && existing != null && existing == Top)
            {
                Settle(existing);
                existing.NewIntent(intent);
                Settle(null);
                return;
            }
            Stack.ForEach(a => a.Pause());
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            Stack.Add(activity);
            activity.Create();
            Settle(null);
        }

        internal void Finish(Activity activity)
        {
            if (!activity.Finishing)
            {
                activity.Finishing = true;
                Enqueue(() => Settle(null));
            }
        }

        /// <summary>
        /// Brings the stack to rest: finished activities leave (their results go to their callers), the top one is
        /// started and resumed (after its pending results), the ones under it are stopped, and a NoHistory
        /// activity that was left is finished. With <paramref name="pausedTop"/>, that activity is left paused.
        /// </summary>
        internal void Settle(Activity pausedTop)
        {
            while (true)
            {
                Activity gone;
                while ((gone = Stack.LastOrDefault(a => a.Finishing)) != null)
                {
                    gone.Pause();
                    Stack.Remove(gone);
                    Dialogs.RemoveAll(d => d.Owner == gone);
                    if (gone.Caller != null && gone.RequestCode >= 0)
                    {
                        gone.Caller.PendingResults.Add(Tuple.Create(gone.RequestCode, gone.ResultCode));
                    }
                }
                var top = Stack.LastOrDefault();
                foreach (var below in Stack.Where(a => a != top && a.Started).ToList())
                {
                    below.Pause();
                    below.Stop();
                    if (below.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    {
                        below.Finishing = true;
                    }
                }
                if (Stack.Any(a => a.Finishing))
                {
                    continue;
                }
                if (top == null || top == pausedTop)
                {
                    top?.Pause();
                    return;
                }
                top.Resume();
                if (!Stack.Any(a => a.Finishing))
                {
                    return;
                }
            }
        }

        /// <summary>The Back key: a context menu or a cancelable dialog closes first, then the fragment back stack pops.</summary>
        internal void Back()
        {
            if (ContextMenu != null)
            {
                ContextMenu = null;
                return;
            }
            var top = Top;
            if (top == null)
            {
                return;
            }
            var dialog = Dialogs.LastOrDefault(d => d.Owner == top);
            if (dialog != null)
            {
                if (dialog.Cancelable)
                {
                    dialog.Cancel();
                }
                return;
            }
            if (top is Android.Support.V4.App.FragmentActivity fragmentActivity && fragmentActivity.SupportFragmentManager.BackStackEntryCount > 0)
            {
                fragmentActivity.SupportFragmentManager.PopBackStack();
                return;
            }
            top.OnBackPressed();
        }

        /// <summary>Starts a task afresh with the given intents, the last one on top (a notification's pending intent).</summary>
        internal void StartTask(IEnumerable<Intent> intents)
        {
            foreach (var activity in Stack)
            {
                activity.Finishing = true;
            }
            Settle(null);
            foreach (var intent in intents)
            {
                Launch(null, intent, -1);
            }
        }

        #endregion

        #region Broadcasts and network

        internal void Broadcast(Intent intent)
        {
            if (Receivers.TryGetValue(intent.Action, out var types))
            {
                foreach (var type in types)
                {
                    ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(Application, intent);
                }
            }
        }

        /// <summary>Switches the network; while it is off, the app's web requests find no route (a proxy nobody answers).</summary>
        internal void SetNetwork(bool connected)
        {
            if (connected == NetworkConnected)
            {
                return;
            }
            NetworkConnected = connected;
            if (!connected)
            {
                onlineProxy = WebRequest.DefaultWebProxy;
            }
            WebRequest.DefaultWebProxy = connected ? onlineProxy : new WebProxy("http://127.0.0.1:1");
            var intent = new Intent("android.net.conn.CONNECTIVITY_CHANGE");
            intent.Extras.Put("networkInfo", new Android.Net.NetworkInfo(connected));
            Broadcast(intent);
        }

        #endregion
    }
}
