// Stands in for Android.Widget and Android.Webkit of Mono.Android: the widgets, list views with their adapters,
// pickers, toasts and the web view that 001 and 002 use.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        internal string Hint;

        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; } = string.Empty;

        /// <summary>
        /// These appearance setters keep nothing in this stub, while Android changes how the text
        /// is drawn.
        /// </summary>
        public void SetTextColor(Color color)
        {
        }

        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
        }

        public void SetTextAppearance(Context context, int resId)
        {
        }

        internal override void Inflated(XElement element, ResourceTable resources)
        {
            base.Inflated(element, resources);
            Text = resources.Resolve(ResourceTable.Attr(element, "text")) ?? string.Empty;
            Hint = resources.Resolve(ResourceTable.Attr(element, "hint"));
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public InputTypes InputType { get; set; }

        /// <summary>
        /// Both do nothing here, unlike Android, which sets the line count and selects the whole
        /// text.
        /// </summary>
        public void SetLines(int lines)
        {
        }

        public void SelectAll()
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public abstract class CompoundButton : Button
    {
        private bool isChecked;

        protected CompoundButton(Context context) : base(context)
        {
        }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (value && this is RadioButton && Parent?.Element == "RadioGroup")
                {
                    foreach (var other in Parent.Children.OfType<RadioButton>().Where(r => r != this))
                    {
                        other.isChecked = false;
                    }
                }
            }
        }

        internal override void PerformClick()
        {
            Checked = this is RadioButton || !Checked;
            base.PerformClick();
        }

        internal override void Inflated(XElement element, ResourceTable resources)
        {
            base.Inflated(element, resources);
            Checked = ResourceTable.Attr(element, "checked") == "true";
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        internal int ImageResource;

        public ImageView(Context context) : base(context)
        {
        }

        internal override void Inflated(XElement element, ResourceTable resources)
        {
            base.Inflated(element, resources);
            var source = ResourceTable.Attr(element, "src");
            ImageResource = source == null ? 0 : LayoutInflater.IdOf(source, "drawable");
        }

        public void SetImageResource(int resId)
        {
            ImageResource = resId;
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        internal void PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
        }

        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            internal View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public class AdapterContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            /// <summary>
            /// Android's AdapterContextMenuInfo also carries the row's id and view; this stub
            /// carries only the position.
            /// </summary>
            internal AdapterContextMenuInfo(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    /// <summary>A list: its rows are made by the adapter's GetView whenever the screen is drawn.</summary>
    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }

        public IListAdapter Adapter { get; set; }

        public int DividerHeight { get; set; }

        public Color CacheColorHint { get; set; }

        internal BaseAdapter Rows => (BaseAdapter)Adapter;

        internal View Row(int position)
        {
            return Rows.GetView(position, null, this);
        }
    }

    /// <summary>
    /// Empty in this stub, whereas Android's IListAdapter declares the adapter members; ListView
    /// casts the adapter to BaseAdapter to reach them.
    /// </summary>
    public interface IListAdapter
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }

        public virtual int ViewTypeCount => 1;

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual int GetItemViewType(int position)
        {
            return 0;
        }

        public virtual bool AreAllItemsEnabled()
        {
            return true;
        }

        /// <summary>
        /// Does nothing here, whereas Android tells the attached list to redraw; this ListView
        /// calls GetView afresh for every row it is asked for.
        /// </summary>
        public void NotifyDataSetChanged()
        {
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public class ArrayAdapter<T> : BaseAdapter
    {
        private readonly Context context;
        private readonly int resource;
        private readonly T[] objects;

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects)
        {
            this.context = context;
            resource = textViewResourceId;
            this.objects = objects;
        }

        public override int Count => objects.Length;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
            // With this constructor, Android fails unless the inflated view is itself a TextView;
            // this stub falls back to the text1 view inside it.
            var text = view as TextView ?? view.FindViewById<TextView>(Resource.Id.Text1);
            text.Text = objects[position]?.ToString();
            return view;
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
            var today = DateTime.Today;
            UpdateDate(today.Year, today.Month - 1, today.Day);
        }

        public int Year { get; private set; }

        public int Month { get; private set; }

        public int DayOfMonth { get; private set; }

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context)
        {
            CurrentHour = new Java.Lang.Integer(DateTime.Now.Hour);
            CurrentMinute = new Java.Lang.Integer(DateTime.Now.Minute);
        }

        public Java.Lang.Integer CurrentHour { get; set; }

        public Java.Lang.Integer CurrentMinute { get; set; }

        /// <summary>
        /// Ignored in this stub; Android switches the picker between 12- and 24-hour display.
        /// </summary>
        public void SetIs24HourView(Java.Lang.Boolean is24HourView)
        {
        }
    }

    public enum ToastLength
    {
        Short = 0
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string text;

        private Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The duration is ignored, and Show records the text in Phone.Current.Toasts rather than
        /// displaying it.
        /// </summary>
        public static Toast MakeText(Context context, int resId, ToastLength duration)
        {
            return new Toast(context.GetString(resId));
        }

        public void Show()
        {
            Phone.Current.Toasts.Add(text);
        }
    }
}

namespace Android.Webkit
{
    /// <summary>Keeps the HTML it was given.</summary>
    public class WebView : View
    {
        internal string Html;

        public WebView(Context context) : base(context)
        {
        }

        /// <summary>
        /// Only the data is kept; mime type and encoding are ignored and nothing is rendered.
        /// </summary>
        public void LoadData(string data, string mimeType, string encoding)
        {
            Html = data;
        }
    }
}
