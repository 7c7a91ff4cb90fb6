/*
 * Pairs a caption with the list adapter supplying its rows.
 */
using Android.Widget;

namespace AndroidFENVAREN.UI.Model
{
    public class Section
    {
        public string Caption { get; set; }

        public BaseAdapter Adapter { get; set; }
    }
}
