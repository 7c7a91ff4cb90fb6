// Stands in for Android.App of Mono.Android: activities with their life cycle, the application, the manifest
// attributes, dialogs, notifications and pending intents, run by the phone in Phone.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        internal string[] Actions { get; }
    }

    public class Application : Context
    {
        public Application()
        {
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public static Context Context => Phone.Current.Application;

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        private LayoutInflater inflater;
        private string title;
        internal View ContentView;
        internal Menu OptionsMenu;
        internal bool Finishing;
        internal bool Started;
        internal bool Resumed;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal readonly List<Tuple<int, Result>> PendingResults = new List<Tuple<int, Result>>();

        public Intent Intent { get; set; }

        public LayoutInflater LayoutInflater => inflater ?? (inflater = LayoutInflater.From(this));

        public ScreenOrientation RequestedOrientation { get; set; }

        public string Title
        {
            get
            {
                if (title == null)
                {
                    var label = GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? Phone.Current.Resources.AppLabel;
                    title = Phone.Current.Resources.Resolve(label) ?? string.Empty;
                }
                return title;
            }
            set { title = value; }
        }

        public void SetTitle(int titleId)
        {
            Title = GetString(titleId);
        }

        public void SetContentView(int layoutResID)
        {
            ContentView = LayoutInflater.Inflate(layoutResID, null);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)ContentView?.Find(id);
        }

        public void RunOnUiThread(Action action)
        {
            if (Phone.Current.OnMainThread)
            {
                action();
            }
            else
            {
                Phone.Current.Enqueue(action);
            }
        }

        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Phone.Current.StartActivity(this, intent, requestCode);
        }

        public void SetResult(Result resultCode)
        {
            ResultCode = resultCode;
        }

        public void Finish()
        {
            Phone.Current.Finish(this);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnPrepareOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        internal void Create()
        {
            // This stub always passes a null bundle, so an activity never gets saved state back.
            // Android passes the saved Bundle when it recreates an activity.
            OnCreate(null);
        }

        internal void NewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }

        internal virtual void Resume()
        {
            if (!Started)
            {
                Started = true;
                OnStart();
            }
            foreach (var result in PendingResults.ToList())
            {
                PendingResults.Remove(result);
                // Results reach OnActivityResult with null data in this stub, while Android passes
                // the Intent the finishing activity set.
                OnActivityResult(result.Item1, result.Item2, null);
            }
            if (!Resumed && !Finishing)
            {
                Resumed = true;
                OnResume();
            }
        }

        internal void Pause()
        {
            if (Resumed)
            {
                Resumed = false;
                OnPause();
            }
        }

        internal void Stop()
        {
            if (Started)
            {
                Started = false;
                // The Bundle that OnSaveInstanceState fills here is discarded, and this stub has
                // no OnStop callback. Android keeps the bundle for a recreated activity and calls
                // OnStop.
                OnSaveInstanceState(new Bundle());
            }
        }

        /// <summary>The options menu as the Menu key shows it: created once (again after an invalidate), prepared each time.</summary>
        internal Menu ShowOptionsMenu()
        {
            if (OptionsMenu == null)
            {
                var menu = new Menu();
                if (!OnCreateOptionsMenu(menu))
                {
                    return null;
                }
                OptionsMenu = menu;
            }
            return OnPrepareOptionsMenu(OptionsMenu) ? OptionsMenu : null;
        }
    }

    public class Dialog : Java.Lang.Object
    {
        private Window window;
        internal readonly Context Context;
        internal bool Cancelable = true;
        internal Action Closed;

        public Dialog(Context context)
        {
            Context = context;
        }

        internal Activity Owner => Context as Activity;

        public Window Window => window ?? (window = new Window());

        public void Show()
        {
            if (!Phone.Current.Dialogs.Contains(this))
            {
                Phone.Current.Dialogs.Add(this);
            }
        }

        public void Cancel()
        {
            Close();
        }

        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        public bool RequestWindowFeature(int featureId)
        {
            // In this stub this always returns true and has no effect. Android applies the feature
            // to the dialog's window and reports whether it could.
            return true;
        }

        internal void Close()
        {
            if (Phone.Current.Dialogs.Remove(this))
            {
                Closed?.Invoke();
            }
        }
    }

    public class AlertDialog : Dialog
    {
        internal const int Positive = -1, Negative = -2, Neutral = -3;
        internal string Title;
        internal string Message;
        internal View View;
        internal string[] Items;
        internal EventHandler<DialogClickEventArgs> ItemHandler;
        internal readonly SortedDictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>> Buttons =
            new SortedDictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>>();

        internal AlertDialog(Context context) : base(context)
        {
        }

        /// <summary>A button (negative which) or an item (its index) is pressed: its handler runs, then the dialog closes.</summary>
        internal void Press(int which)
        {
            var handler = which < 0 ? Buttons[which].Item2 : ItemHandler;
            handler?.Invoke(this, new DialogClickEventArgs(which));
            Close();
        }

        public class Builder
        {
            private readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            private Context Context => dialog.Context;

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetTitle(int titleId)
            {
                return SetTitle(Context.GetString(titleId));
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetMessage(int messageId)
            {
                return SetMessage(Context.GetString(messageId));
            }

            public Builder SetView(View view)
            {
                dialog.View = view;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                dialog.Cancelable = cancelable;
                return this;
            }

            public Builder SetInverseBackgroundForced(bool useInverseBackground)
            {
                // The flag is ignored in this stub; Android uses it to force the inverse
                // background.
                return this;
            }

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                return SetButton(Positive, textId, handler);
            }

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                return SetButton(Negative, textId, handler);
            }

            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                return SetButton(Neutral, textId, handler);
            }

            public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Items = Phone.Current.Resources.GetStringArray(itemsId);
                dialog.ItemHandler = handler;
                return this;
            }

            private Builder SetButton(int which, int textId, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons[which] = Tuple.Create(Context.GetString(textId), handler);
                return this;
            }

            public AlertDialog Create()
            {
                // Returns the same dialog on every call in this stub, whereas Android's Builder
                // creates a new AlertDialog each time.
                return dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        private ProgressDialog(Context context) : base(context)
        {
        }

        public static ProgressDialog Show(Context context, string title, string message)
        {
            return Show(context, title, message, false, false);
        }

        /// <summary>
        /// indeterminate is ignored in this stub; Android uses it to make the dialog's progress
        /// indeterminate.
        /// </summary>
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
        {
            var dialog = new ProgressDialog(context) { Title = title, Message = message, Cancelable = cancelable };
            dialog.Show();
            return dialog;
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            var picker = new DatePicker(context);
            picker.UpdateDate(year, monthOfYear, dayOfMonth);
            View = picker;
            Buttons[Positive] = Tuple.Create<string, EventHandler<DialogClickEventArgs>>("Set",
                (s, e) => listener.OnDateSet(picker, picker.Year, picker.Month, picker.DayOfMonth));
        }

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth);
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        /// <summary>
        /// is24HourView is ignored in this stub; Android uses it to show the picker in 24-hour or
        /// 12-hour mode.
        /// </summary>
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            var picker = new TimePicker(context) { CurrentHour = new Java.Lang.Integer(hourOfDay), CurrentMinute = new Java.Lang.Integer(minute) };
            View = picker;
            Buttons[Positive] = Tuple.Create<string, EventHandler<DialogClickEventArgs>>("Set",
                (s, e) => listener.OnTimeSet(picker, (int)picker.CurrentHour, (int)picker.CurrentMinute));
        }

        public interface IOnTimeSetListener
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        All = -1
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728
    }

    public class Notification : Java.Lang.Object
    {
        internal string Title;
        internal string Text;
        internal bool AutoCancel;
        internal PendingIntent ContentIntent;
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        internal PendingIntent(IEnumerable<Intent> intents)
        {
            Intents = intents.ToList();
        }

        internal List<Intent> Intents { get; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification)
        {
            Phone.Current.Notifications[id] = notification;
        }
    }
}
