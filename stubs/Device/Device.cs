// Stands in for the phone's owner and its screen: boots the app on the Android stand-in, shows the screen as text
// and works it with typed commands, from a console or from tests in the same process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Host
{
    public sealed class Device : IDisposable
    {
        private readonly Phone phone;
        private int toastsShown;
        private int crashesShown;
        private bool optionsShown;

        /// <summary>
        /// Boots the app (by default AndroidFENVAREN.UI, referenced or beside this program) with its data in dataFolder
        /// (by default a folder in the user's local application data).
        /// </summary>
        public Device(string dataFolder = null, Assembly app = null)
        {
            app = app ?? typeof(AndroidFENVAREN.UI.FENVARENApplication).Assembly;
            dataFolder = dataFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "android-device");
            phone = Phone.Start(app, dataFolder);
            phone.WaitIdle(TimeSpan.FromSeconds(10), false);
        }

        /// <summary>The class name of the activity on top, or null when the app has left the screen.</summary>
        public string TopActivity
        {
            get
            {
                string name = null;
                phone.Run(() => name = phone.Top?.GetType().Name);
                return name;
            }
        }

        /// <summary>Every exception that escaped the app's code so far.</summary>
        public IReadOnlyList<Exception> Crashes
        {
            get
            {
                Exception[] crashes = null;
                phone.Run(() => crashes = phone.Crashes.ToArray());
                return crashes;
            }
        }

        public static int Main(string[] args)
        {
            string data = null, app = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
                else if (args[i] == "--app")
                {
                    app = args[i + 1];
                }
            }
            using (var device = new Device(data, app == null ? null : Assembly.LoadFrom(Path.GetFullPath(app))))
            {
                Console.WriteLine(device.Screen());
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    try
                    {
                        Console.WriteLine(device.Do(line));
                    }
                    catch (ArgumentException ex)
                    {
                        Console.WriteLine("? " + ex.Message);
                    }
                }
            }
            return 0;
        }

        public void Dispose()
        {
            phone.Stop();
        }

        /// <summary>Lets the app finish its background work and delayed messages (at most the timeout, default 60 s).</summary>
        public bool Wait(TimeSpan? timeout = null)
        {
            return phone.WaitIdle(timeout ?? TimeSpan.FromSeconds(60), true);
        }

        /// <summary>
        /// Runs one command and returns the screen after it: type ID TEXT, tap ID, pick LIST ROW, hold LIST ROW,
        /// menu [ITEM], button positive|negative|neutral|N, back, wait, network on|off, broadcast ACTION [KEY=VALUE..],
        /// open NOTIFICATION, screen. A command that does not fit the screen throws ArgumentException.
        /// </summary>
        public string Do(string command)
        {
            var words = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var verb = words.Length > 0 ? words[0] : "screen";
            string Arg(int i) => words.Length > i ? words[i] : throw new CommandException(verb + ": argument missing");
            if (verb == "wait")
            {
                return Wait() ? Screen() : Screen() + Environment.NewLine + "(still busy)";
            }
            CommandException error = null;
            var keepOptions = false;
            phone.Run(() =>
            {
                try
                {
                    switch (verb)
                    {
                        case "screen": keepOptions = optionsShown; break;
                        case "type": TypeInto(Find<View>(Arg(1)), words.Length > 2 ? words[2] : string.Empty); break;
                        case "tap": Find<View>(Arg(1)).PerformClick(); break;
                        case "pick": Pick(Find<ListView>(Arg(1)), Row(Arg(2))); break;
                        case "hold": Hold(Find<ListView>(Arg(1)), Row(Arg(2))); break;
                        case "menu": keepOptions = Menu(words.Length > 1 ? command.Trim().Substring(5).Trim() : null); break;
                        case "button": Button(Arg(1)); break;
                        case "back":
                            if (!optionsShown)
                            {
                                phone.Back();
                            }
                            break;
                        case "network": phone.SetNetwork(Arg(1) == "on"); break;
                        case "broadcast": Broadcast(Arg(1), words.Length > 2 ? words[2] : string.Empty); break;
                        case "open": Open(Row(Arg(1))); break;
                        default: throw new CommandException("unknown command " + verb);
                    }
                }
                catch (CommandException ex)
                {
                    error = ex;
                }
            });
            if (error != null)
            {
                throw error;
            }
            optionsShown = keepOptions;
            phone.WaitIdle(TimeSpan.FromSeconds(10), false);
            return Screen();
        }

        #region Commands

        private static int Row(string text)
        {
            return int.TryParse(text, out var row) ? row : throw new CommandException("not a number: " + text);
        }

        private Dialog TopDialog => phone.Dialogs.LastOrDefault(d => d.Owner == phone.Top);

        /// <summary>
        /// A shown view by its id name (the last drawn, as fragments reuse ids) or else its type: in the open dialog if
        /// there is one (it takes the input), else in the activity.
        /// </summary>
        private T Find<T>(string idName) where T : View
        {
            var id = phone.Resources.Id("id", idName);
            var dialog = TopDialog;
            var root = dialog == null ? phone.Top?.ContentView : (dialog as AlertDialog)?.View;
            var view = Shown(root).LastOrDefault(v => v.Id == id) ?? Shown(root).FirstOrDefault(v => string.Equals(v.Element, idName, StringComparison.OrdinalIgnoreCase));
            return view as T ?? throw new CommandException(string.Format("no {0} '{1}' on screen", typeof(T).Name, idName));
        }

        /// <summary>The shown views of a tree in drawing order.</summary>
        private static IEnumerable<View> Shown(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                return Enumerable.Empty<View>();
            }
            var children = (view as ViewGroup)?.Children.ToList().SelectMany(Shown) ?? Enumerable.Empty<View>();
            return new[] { view }.Concat(children);
        }

        private static void TypeInto(View view, string text)
        {
            switch (view)
            {
                // Buttons and check boxes are TextViews too, so typing sets their text as well,
                // though on a phone only an EditText takes typed text.
                case TextView textView:
                    textView.Text = text;
                    break;
                case DatePicker datePicker:
                    var date = DateTime.ParseExact(text, "yyyy-MM-dd", null);
                    datePicker.UpdateDate(date.Year, date.Month - 1, date.Day);
                    break;
                case TimePicker timePicker:
                    var time = DateTime.ParseExact(text, "HH:mm", null);
                    timePicker.CurrentHour = new Java.Lang.Integer(time.Hour);
                    timePicker.CurrentMinute = new Java.Lang.Integer(time.Minute);
                    break;
                default:
                    throw new CommandException("cannot type into a " + view.Element);
            }
        }

        private static void CheckRow(ListView list, int row)
        {
            if (list.Adapter == null || row < 0 || row >= list.Rows.Count)
            {
                throw new CommandException("no row " + row);
            }
        }

        private static void Pick(ListView list, int row)
        {
            CheckRow(list, row);
            // The view passed is a fresh one from the adapter's GetView, not a row the list holds,
            // as Android would pass.
            list.PerformItemClick(list.Row(row), row, list.Rows.GetItemId(row));
        }

        private void Hold(ListView list, int row)
        {
            CheckRow(list, row);
            if (list.ContextMenuOwner == null)
            {
                return;
            }
            var info = new AdapterView.AdapterContextMenuInfo(row);
            var menu = new Menu { Owner = list.ContextMenuOwner, Info = info };
            list.ContextMenuOwner.OnCreateContextMenu(menu, list, info);
            phone.ContextMenu = menu.Items.Count > 0 ? menu : null;
        }

        /// <summary>Opens the menu (an open context menu, else the options menu) or picks an item by id name or title.</summary>
        private bool Menu(string item)
        {
            var context = phone.ContextMenu;
            if (context == null && TopDialog != null)
            {
                throw new CommandException("a dialog is open");
            }
            var menu = context ?? phone.Top?.ShowOptionsMenu() ?? throw new CommandException("no menu");
            if (item == null)
            {
                return context == null;
            }
            var chosen = menu.Items.FirstOrDefault(i => i.Visible && i.Enabled &&
                (string.Equals(phone.Resources.Name(i.ItemId), item, StringComparison.OrdinalIgnoreCase) || string.Equals(i.Title, item, StringComparison.OrdinalIgnoreCase)))
                ?? throw new CommandException("no menu item " + item);
            if (context != null)
            {
                phone.ContextMenu = null;
                context.Owner.OnContextItemSelected(chosen);
            }
            else
            {
                phone.Top.OnOptionsItemSelected(chosen);
            }
            return false;
        }

        private void Button(string which)
        {
            var dialog = TopDialog as AlertDialog ?? throw new CommandException("no dialog");
            var code = which == "positive" ? AlertDialog.Positive : which == "negative" ? AlertDialog.Negative : which == "neutral" ? AlertDialog.Neutral : Row(which);
            if (code < 0 ? !dialog.Buttons.ContainsKey(code) : dialog.Items == null || code >= dialog.Items.Length)
            {
                throw new CommandException("no button " + which);
            }
            dialog.Press(code);
        }

        private void Broadcast(string action, string extras)
        {
            var intent = new Intent(action);
            foreach (var pair in extras.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var at = pair.IndexOf('=');
                intent.PutExtra(pair.Substring(0, at), pair.Substring(at + 1));
            }
            phone.Broadcast(intent);
        }

        private void Open(int id)
        {
            if (!phone.Notifications.TryGetValue(id, out var notification))
            {
                throw new CommandException("no notification " + id);
            }
            if (notification.AutoCancel)
            {
                phone.Notifications.Remove(id);
            }
            phone.StartTask(notification.ContentIntent.Intents);
        }

        #endregion

        #region Screen

        /// <summary>The screen as text: the activity's title and views, list rows, the open dialog, menu, toasts, notifications.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            phone.Run(() =>
            {
                var top = phone.Top;
                if (top == null)
                {
                    text.AppendLine("== (home screen) ==");
                }
                else
                {
                    text.AppendFormat("== {0} ({1}) ==", top.Title, top.GetType().Name).AppendLine();
                    Draw(top.ContentView, 1, text);
                }
                foreach (var dialog in phone.Dialogs.Where(d => d.Owner == top))
                {
                    DrawDialog(dialog, text);
                }
                var menu = phone.ContextMenu ?? (optionsShown ? top?.ShowOptionsMenu() : null);
                if (menu != null)
                {
                    text.Append(phone.ContextMenu != null ? "context menu:" : "menu:");
                    foreach (var item in menu.Items.Where(i => i.Visible))
                    {
                        text.AppendFormat(" {0} \"{1}\"{2}", phone.Resources.Name(item.ItemId), item.Title, item.Enabled ? string.Empty : " (disabled)");
                    }
                    text.AppendLine();
                }
                foreach (var toast in phone.Toasts.Skip(toastsShown))
                {
                    text.AppendFormat("toast: {0}", toast).AppendLine();
                }
                toastsShown = phone.Toasts.Count;
                foreach (var pair in phone.Notifications)
                {
                    text.AppendFormat("notification {0}: {1} - {2}", pair.Key, pair.Value.Title, pair.Value.Text).AppendLine();
                }
                foreach (var crash in phone.Crashes.Skip(crashesShown))
                {
                    text.AppendFormat("crash: {0}: {1}", crash.GetType().Name, crash.Message).AppendLine();
                }
                crashesShown = phone.Crashes.Count;
            });
            return text.ToString().TrimEnd();
        }

        private void DrawDialog(Dialog dialog, StringBuilder text)
        {
            var alert = dialog as AlertDialog;
            text.AppendFormat("-- dialog: {0} --", alert?.Title).AppendLine();
            if (alert == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(alert.Message))
            {
                text.Append("  ").AppendLine(alert.Message);
            }
            Draw(alert.View, 1, text);
            for (var i = 0; alert.Items != null && i < alert.Items.Length; i++)
            {
                text.AppendFormat("  {0}: {1}", i, alert.Items[i]).AppendLine();
            }
            if (alert.Buttons.Count > 0)
            {
                text.Append("  buttons:");
                foreach (var button in alert.Buttons)
                {
                    var name = button.Key == AlertDialog.Positive ? "positive" : button.Key == AlertDialog.Negative ? "negative" : "neutral";
                    text.AppendFormat(" {0} \"{1}\"", name, button.Value.Item1);
                }
                text.AppendLine();
            }
        }

        /// <summary>Each shown view with an id or a text, as "id Type "text" [state]"; list rows by number.</summary>
        private void Draw(View view, int depth, StringBuilder text)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                return;
            }
            var name = phone.Resources.Name(view.Id);
            var state = State(view);
            if (name != null || state.Length > 0)
            {
                text.Append(' ', depth * 2).AppendFormat("{0} {1}{2}", name ?? "-", view.Element, state).AppendLine();
            }
            if (view is ListView list && list.Adapter != null)
            {
                for (var row = 0; row < list.Rows.Count; row++)
                {
                    text.Append(' ', depth * 2 + 2).AppendFormat("{0}: {1}", row, RowText(list.Row(row))).AppendLine();
                }
            }
            if (view is ViewGroup group && !(view is DatePicker) && !(view is TimePicker))
            {
                foreach (var child in group.Children)
                {
                    Draw(child, depth + 1, text);
                }
            }
        }

        private string State(View view)
        {
            switch (view)
            {
                case CompoundButton button:
                    return string.Format(" \"{0}\" [{1}]", button.Text, button.Checked ? "x" : " ");
                case EditText edit:
                    return string.Format(" \"{0}\"{1}", edit.Text, string.IsNullOrEmpty(edit.Text) && edit.Hint != null ? " (hint \"" + edit.Hint + "\")" : string.Empty);
                case TextView textView:
                    return string.IsNullOrEmpty(textView.Text) ? string.Empty : string.Format(" \"{0}\"", textView.Text.Replace("\n", "\\n"));
                case ImageView image:
                    return image.ImageResource == 0 ? string.Empty : " [" + phone.Resources.Name(image.ImageResource) + "]";
                case WebView web:
                    return " " + (web.Html ?? string.Empty).Replace("\n", " ");
                case DatePicker date:
                    return string.Format(" {0:D4}-{1:D2}-{2:D2}", date.Year, date.Month + 1, date.DayOfMonth);
                case TimePicker time:
                    return string.Format(" {0:D2}:{1:D2}", (int)time.CurrentHour, (int)time.CurrentMinute);
            }
            return string.Empty;
        }

        private string RowText(View row)
        {
            return string.Join(" | ", Shown(row).Select(v => State(v).Trim()).Where(state => state.Length > 0));
        }

        #endregion
    }

    /// <summary>A command that does not fit the screen.</summary>
    public sealed class CommandException : ArgumentException
    {
        public CommandException(string message) : base(message)
        {
        }
    }
}
