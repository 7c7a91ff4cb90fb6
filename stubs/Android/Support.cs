// Stands in for Android.Support.V4.App of the Android support library: fragment activities, fragments, dialog
// and list fragments with transactions and a back stack, notification builder and task stack builder.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity
    {
        public FragmentActivity()
        {
            SupportFragmentManager = new FragmentManager(this);
        }

        public FragmentManager SupportFragmentManager { get; }

        public void SupportInvalidateOptionsMenu()
        {
            OptionsMenu = null;
        }
    }

    public class Fragment : Java.Lang.Object
    {
        internal View View;

        public FragmentActivity Activity { get; internal set; }

        public Bundle Arguments { get; set; }

        public FragmentManager FragmentManager => Activity?.SupportFragmentManager;

        public int Id { get; internal set; }

        public string GetString(int resId)
        {
            return Activity.GetString(resId);
        }

        public void StartActivity(Intent intent)
        {
            Activity.StartActivity(intent);
        }

        public void RegisterForContextMenu(View view)
        {
            view.ContextMenuOwner = this;
        }

        public virtual void OnAttach(Android.App.Activity activity)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
        }

        public virtual bool OnContextItemSelected(IMenuItem item)
        {
            return false;
        }

        /// <summary>Joins the activity: attached, its view made and put into its container, then told the activity exists.</summary>
        internal virtual void Attach(FragmentActivity activity, ViewGroup container)
        {
            Activity = activity;
            OnAttach(activity);
            // Only OnAttach, OnCreateView and OnActivityCreated run here, always with a null saved
            // state. Android also calls OnCreate, OnStart and OnResume and passes any saved state.
            View = OnCreateView(activity.LayoutInflater, container, null);
            if (View != null)
            {
                container.AddView(View);
            }
            OnActivityCreated(null);
        }

        internal virtual void Detach()
        {
            // No OnDestroyView or OnDetach is called and Activity stays set, unlike Android.
            View?.Parent?.RemoveView(View);
        }
    }

    public class ListFragment : Fragment
    {
        private IListAdapter adapter;

        public ListView ListView { get; private set; }

        public IListAdapter ListAdapter
        {
            get { return adapter; }
            set
            {
                adapter = value;
                if (ListView != null)
                {
                    ListView.Adapter = value;
                }
            }
        }

        public virtual void OnListItemClick(ListView l, View v, int position, long id)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ListView = new ListView(Activity) { Id = Phone.Current.Resources.Id("id", "list"), Adapter = adapter };
            ListView.ItemClick += (s, e) => OnListItemClick(ListView, e.View, e.Position, e.Id);
            return ListView;
        }
    }

    public class DialogFragment : Fragment
    {
        private Dialog dialog;

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new Dialog(Activity);
        }

        public void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(0, this, tag).Commit();
        }

        public void Dismiss()
        {
            // Removes the fragment at once, outside any transaction, whereas Android commits a
            // removal transaction.
            FragmentManager?.Remove(this);
        }

        internal override void Attach(FragmentActivity activity, ViewGroup container)
        {
            Activity = activity;
            OnAttach(activity);
            OnActivityCreated(null);
            dialog = OnCreateDialog(null);
            if (dialog != null)
            {
                dialog.Closed = Dismiss;
                dialog.Show();
            }
        }

        internal override void Detach()
        {
            var shown = dialog;
            dialog = null;
            shown?.Close();
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity activity;
        private readonly List<Fragment> added = new List<Fragment>();
        private readonly Stack<List<Tuple<bool, Fragment>>> backStack = new Stack<List<Tuple<bool, Fragment>>>();

        internal FragmentManager(FragmentActivity activity)
        {
            this.activity = activity;
        }

        public int BackStackEntryCount => backStack.Count;

        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        public Fragment FindFragmentById(int id)
        {
            return added.LastOrDefault(f => f.Id == id);
        }

        /// <summary>Runs a committed transaction's steps (true adds, false removes); returns the steps as done.</summary>
        internal List<Tuple<bool, Fragment>> Execute(IEnumerable<Tuple<bool, Fragment>> steps)
        {
            var done = new List<Tuple<bool, Fragment>>();
            foreach (var step in steps)
            {
                // Adding a fragment that is already added is silently skipped here, whereas
                // Android throws IllegalStateException.
                if (step.Item1 && !added.Contains(step.Item2))
                {
                    added.Add(step.Item2);
                    var container = step.Item2.Id == 0 ? null : activity.FindViewById<ViewGroup>(step.Item2.Id);
                    if (step.Item2.Id != 0 && container == null)
                    {
                        throw new InvalidOperationException("No view found for id " + Phone.Current.Resources.Name(step.Item2.Id));
                    }
                    step.Item2.Attach(activity, container);
                    done.Add(step);
                }
                else if (!step.Item1 && added.Remove(step.Item2))
                {
                    step.Item2.Detach();
                    done.Add(step);
                }
            }
            return done;
        }

        internal void Commit(List<Tuple<bool, Fragment>> steps, bool addToBackStack)
        {
            var done = Execute(steps);
            if (addToBackStack)
            {
                backStack.Push(done);
            }
        }

        internal IEnumerable<Fragment> In(int containerViewId)
        {
            return added.Where(f => f.Id == containerViewId).ToList();
        }

        internal void Remove(Fragment fragment)
        {
            Execute(new[] { Tuple.Create(false, fragment) });
        }

        internal void PopBackStack()
        {
            // An empty back stack makes Pop throw InvalidOperationException, whereas Android's pop
            // does nothing when the stack is empty.
            var undone = backStack.Pop().AsEnumerable().Reverse().Select(s => Tuple.Create(!s.Item1, s.Item2));
            Execute(undone.ToList());
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private readonly List<Action<List<Tuple<bool, Fragment>>>> steps = new List<Action<List<Tuple<bool, Fragment>>>>();
        private bool addToBackStack;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            steps.Add(list =>
            {
                fragment.Id = containerViewId;
                list.Add(Tuple.Create(true, fragment));
            });
            return this;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            steps.Add(list => list.AddRange(manager.In(containerViewId).Select(f => Tuple.Create(false, f))));
            return Add(containerViewId, fragment, null);
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            addToBackStack = true;
            return this;
        }

        /// <summary>Like the real thing, a commit runs later on the main thread.</summary>
        public int Commit()
        {
            Phone.Current.Enqueue(() =>
            {
                var list = new List<Tuple<bool, Fragment>>();
                steps.ForEach(step => step(list));
                manager.Commit(list, addToBackStack);
            });
            // Always 0 here. Android returns the back stack entry's id, or a negative number when
            // the transaction is not added to the back stack.
            return 0;
        }
    }

    public class NotificationCompat
    {
        public class Builder
        {
            private readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetSmallIcon(int icon)
            {
                // The icon is ignored in this stub, as are the defaults in SetDefaults.
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetDefaults(int defaults)
            {
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Notification Build()
            {
                return notification;
            }
        }
    }

    /// <summary>Builds the activities a notification opens: the parent first, then the intents added.</summary>
    public sealed class TaskStackBuilder : Java.Lang.Object
    {
        private readonly Context context;
        private readonly List<Intent> intents = new List<Intent>();

        private TaskStackBuilder(Context context)
        {
            this.context = context;
        }

        public static TaskStackBuilder Create(Context context)
        {
            return new TaskStackBuilder(context);
        }

        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass)
        {
            intents.Add(new Intent(context, sourceActivityClass.Type));
            return this;
        }

        public TaskStackBuilder AddNextIntent(Intent nextIntent)
        {
            intents.Add(nextIntent);
            return this;
        }

        public PendingIntent GetPendingIntent(int requestCode, int flags)
        {
            // The request code and flags are ignored here.
            return new PendingIntent(intents);
        }
    }
}
