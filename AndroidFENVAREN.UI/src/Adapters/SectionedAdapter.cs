/*
 * Merges several child adapters into one list, with a caption row before each child's rows. A flat
 * position is mapped by walking Sections in order. Position 0 within a section is its caption, and
 * positions 1 to Count are the child's items. Past that, the section's Count+1 rows are subtracted
 * and the walk moves to the next section. View types are offset so that captions use type 0 and
 * each child adapter's types get their own range.
 */
using System.Collections.Generic;
using Android.Widget;
using Android.Content;
using Android.Views;
using Fragment = Android.Support.V4.App.Fragment;
using System.Linq;

using AndroidFENVAREN.UI.Model;

namespace AndroidFENVAREN.UI.Adapters
{
    public class SectionedAdapter : BaseAdapter<Section>
    {
        /// <summary>
        /// Caption rows always use view type 0, so child view types start at 1.
        /// </summary>
        const int TypeSectionHeader = 0;
        private readonly Context context;
        private readonly LayoutInflater inflator;

        public SectionedAdapter(Context context)
        {
            this.context = context;
            this.inflator = LayoutInflater.From(context);
            Sections = new List<Section>();
        }

		public List<Section> Sections { get; private set; }
		
		public override int Count {
			get {
				// Each section adds its adapter's rows plus one caption row; sections of 2 and 3
				// items give 7 rows.
				return Sections.Sum (s => s.Adapter.Count+1);
			}
		}

		public override int ViewTypeCount {
			get {
				// One type for captions plus the sum of every child adapter's types; children with
				// 1 and 2 types give 4.
				return Sections.Sum (s => s.Adapter.ViewTypeCount)+1;
			}
		}

		public override Section this [int position] {
			get {
				// Indexes the list of sections, not flat row positions; GetItemAtPosition maps a
				// row position to an item.
				return Sections[position];
			}
		}

		public TItemType GetItemAtPosition<TItemType>(int position) {
		    foreach (var section in Sections) {
				var adapter = section.Adapter as BaseAdapter<TItemType>;
				
				// Caption rows, and rows of sections whose adapter is not of the requested item type,
				// give the default value.
				if (position == 0) {
					return default(TItemType);
				}
				
				// Example: with sections of 2 and 3 items, position 4 skips the first section
				// (size 3), leaving 1, which is item 0 of the second section.
				var size = section.Adapter.Count+1;
				
				if (position < size) {
					return adapter == null ? default(TItemType) : adapter[position -1];
				}
				
				position -= size;
			}
			
			return default(TItemType);
		}

		public override bool AreAllItemsEnabled ()
		{
			return false;
		}
		
		public override int GetItemViewType(int position)
		{
			var typeOffset = TypeSectionHeader + 1;
			foreach (var section in Sections) {
				if (position == 0)
				{
					return TypeSectionHeader;
				}

                var size = section.Adapter.Count + 1;
                if (position < size)
                {
                    // Example: if the first child has 1 type and the second has 2, the second
                    // child's type 1 becomes 1 + 1 + 1 = 3.
                    return typeOffset + section.Adapter.GetItemViewType(position - 1);
                }
				
				position -= size;
				typeOffset += section.Adapter.ViewTypeCount;
			}
			// A position past the last row gives -1.
			return -1;
		}

		public override long GetItemId (int position)
		{
			foreach (var section in Sections) {
				if (position == 0)
				{
					// Every caption row reports id 0.
					return 0;
				}
				
                var size = section.Adapter.Count + 1;
				
				if (position < size)
				{
					return section.Adapter.GetItemId(position - 1);
				}
				
				position -= size;
			}
			return 0;
		}

		public void AddSection(string caption, Android.Widget.BaseAdapter adapter)
		{
			Sections.Add (new Section { Caption = caption, Adapter = adapter });
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			foreach (var section in Sections) {
				
				if (position == 0) {
					var view = convertView as TextView;
					if(view == null) {
						// A caption reuses convertView only when it is a TextView; view type 0
						// keeps child rows out of this pool.
						view = inflator.Inflate(Resource.Layout.adapter_header_list_item, null) as TextView;
                        
					}
					view.Text = section.Caption;
					return view;
				}
				
				var size = section.Adapter.Count+1;
				
				if (position < size) {
					// The child gets its own local position and the convertView that the list view
					// took from the pool for that child's view type.
					return section.Adapter.GetView(position -1, convertView, parent);
				}
				
				position -= size;
			}
			return null;
		}
    }
}
