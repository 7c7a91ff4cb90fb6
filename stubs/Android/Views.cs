// Stands in for Android.Views of Mono.Android: views and view groups, layout inflation from the app's layout XML
// (and the framework's list-item layouts), menus from its menu XML, and the window.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum SoftInput
    {
        StateVisible = 4,
        AdjustResize = 16
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }

    public class Window : Java.Lang.Object
    {
        /// <summary>
        /// The mode is ignored in this stub, whereas Android applies it to how the window reacts to
        /// the soft keyboard.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode)
        {
        }
    }

    public class View : Java.Lang.Object
    {
        internal int Id;
        internal string Element;
        internal ViewGroup Parent;
        internal Android.Support.V4.App.Fragment ContextMenuOwner;

        public View(Context context)
        {
            Element = GetType().Name;
        }

        public ViewStates Visibility { get; set; }

        public event EventHandler Click;

        public T FindViewById<T>(int id) where T : View
        {
            return (T)Find(id);
        }

        internal virtual View Find(int id)
        {
            return Id == id ? this : null;
        }

        /// <summary>A tap: check boxes toggle and radio buttons check before the click handlers run.</summary>
        internal virtual void PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }

        internal virtual void Inflated(XElement element, ResourceTable resources)
        {
            var visibility = ResourceTable.Attr(element, "visibility");
            Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public void AddView(View child)
        {
            // Android throws IllegalStateException when the child already has a parent; this stub
            // adds the child without that check.
            child.Parent = this;
            Children.Add(child);
        }

        public void RemoveAllViews()
        {
            // Android also detaches each removed child from this parent; here the removed children
            // keep their Parent.
            Children.Clear();
        }

        internal void RemoveView(View child)
        {
            Children.Remove(child);
        }

        internal override View Find(int id)
        {
            return base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context context;

        private LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            // The root only decides whether the view is attached; Android also uses it for the new
            // view's layout parameters, which this stub does not model.
            var view = Framework(resource) ?? Build(Phone.Current.Resources.Load(resource));
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        /// <summary>The framework's own list-item layouts: one text (text1) or two (text1, text2).</summary>
        private View Framework(int resource)
        {
            switch (resource)
            {
                case Resource.Layout.SimpleListItem1:
                case Resource.Layout.SelectDialogItem:
                    return new TextView(context) { Id = Resource.Id.Text1 };
                case Resource.Layout.SimpleListItem2:
                    var twoLine = new LinearLayout(context) { Element = "TwoLineListItem" };
                    twoLine.AddView(new TextView(context) { Id = Resource.Id.Text1 });
                    twoLine.AddView(new TextView(context) { Id = Resource.Id.Text2 });
                    return twoLine;
            }
            return null;
        }

        private View Build(XElement element)
        {
            var resources = Phone.Current.Resources;
            var tag = element.Name.LocalName;
            if (tag == "include")
            {
                var included = Build(XElementOf(ResourceTable.Attr(element, "layout")));
                var includedId = ResourceTable.Attr(element, "id");
                if (includedId != null)
                {
                    included.Id = IdOf(includedId);
                }
                return included;
            }
            View view;
            switch (tag.Substring(tag.LastIndexOf('.') + 1))
            {
                case "TextView": view = new TextView(context); break;
                case "EditText": view = new EditText(context); break;
                case "Button": view = new Button(context); break;
                case "CheckBox": view = new CheckBox(context); break;
                case "RadioButton": view = new RadioButton(context); break;
                case "ImageView": case "ImageButton": view = new ImageView(context); break;
                case "LinearLayout": case "RadioGroup": view = new LinearLayout(context); break;
                case "FrameLayout": case "ScrollView": view = new FrameLayout(context); break;
                case "ListView": view = new ListView(context); break;
                case "WebView": view = new Android.Webkit.WebView(context); break;
                case "DatePicker": view = new DatePicker(context); break;
                case "TimePicker": view = new TimePicker(context); break;
                // A tag with no matching case becomes a plain View or ViewGroup here, where
                // Android throws an InflateException for a class it cannot load; RadioGroup,
                // ScrollView and ImageButton also become their base classes.
                default: view = element.HasElements ? new ViewGroup(context) : new View(context); break;
            }
            view.Element = tag.Substring(tag.LastIndexOf('.') + 1);
            var id = ResourceTable.Attr(element, "id");
            if (id != null)
            {
                view.Id = IdOf(id);
            }
            view.Inflated(element, resources);
            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements())
                {
                    group.AddView(Build(child));
                }
            }
            return view;
        }

        private static XElement XElementOf(string reference)
        {
            return Phone.Current.Resources.Load(IdOf(reference, "layout"));
        }

        internal static int IdOf(string reference, string kind = "id")
        {
            return Phone.Current.Resources.Id(kind, reference.Substring(reference.IndexOf('/') + 1));
        }
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    public interface IContextMenu : IMenu
    {
    }

    public interface IContextMenuContextMenuInfo
    {
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        IContextMenuContextMenuInfo MenuInfo { get; }

        IMenuItem SetEnabled(bool enabled);

        IMenuItem SetTitle(string title);

        IMenuItem SetVisible(bool visible);
    }

    /// <summary>An options or context menu: its items, and for a context menu the fragment that made it and the row's info.</summary>
    internal sealed class Menu : Java.Lang.Object, IContextMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        internal Android.Support.V4.App.Fragment Owner;
        internal IContextMenuContextMenuInfo Info;

        public IMenuItem FindItem(int id)
        {
            return Items.FirstOrDefault(i => i.ItemId == id);
        }
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal string Title;
        internal bool Visible = true;
        internal bool Enabled = true;

        public int ItemId { get; internal set; }

        public IContextMenuContextMenuInfo MenuInfo { get; internal set; }

        public IMenuItem SetEnabled(bool enabled)
        {
            Enabled = enabled;
            return this;
        }

        public IMenuItem SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public IMenuItem SetVisible(bool visible)
        {
            Visible = visible;
            return this;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context)
        {
        }

        public void Inflate(int menuRes, IMenu menu)
        {
            var resources = Phone.Current.Resources;
            var target = (Menu)menu;
            // Descendants puts the items of any submenu into this one flat menu, where Android
            // builds a submenu for them, and the cast means only this stub's Menu can be filled.
            foreach (var item in resources.Load(menuRes).Descendants().Where(e => e.Name.LocalName == "item"))
            {
                var id = ResourceTable.Attr(item, "id");
                target.Items.Add(new MenuItem
                {
                    ItemId = id == null ? 0 : LayoutInflater.IdOf(id),
                    Title = resources.Resolve(ResourceTable.Attr(item, "title")),
                    Visible = ResourceTable.Attr(item, "visible") != "false",
                    Enabled = ResourceTable.Attr(item, "enabled") != "false",
                    MenuInfo = target.Info
                });
            }
        }
    }
}
