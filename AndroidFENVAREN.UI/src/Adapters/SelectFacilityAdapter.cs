/*
 * Lists BusinessUnit facilities by name in the platform's one-line row layout, with each unit's
 * BusinessUnitID as its row id.
 */
using Android.Widget;
using Android.Views;
using Android.App;
using System.Collections.Generic;
using PELRETO.FENVAREN.Customers;

namespace AndroidFENVAREN.UI.Adapters
{
	///<summary>
	///This class of the facility list adapter handles binding of data to the user interface.
	///</summary>
	public class SelectFacilityAdapter : BaseAdapter<BusinessUnit>
	{
		private readonly Activity context;
		private readonly IList<BusinessUnit> facilities;
		
		//----------------------------------------------------------------------------------------------------
		public SelectFacilityAdapter(Activity context, IList<BusinessUnit> facilities) 
		{
			this.context = context;
			this.facilities = facilities;
		}

		//----------------------------------------------------------------------------------------------------
		public override int Count
		{
			get
			{
				return facilities.Count;
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override BusinessUnit this[int position]
		{
			get
			{
				return facilities[position];
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override long GetItemId(int position)
		{
			// The id comes from BusinessUnitID, so it names the facility whatever its position.
			return facilities[position].BusinessUnitID;
		}

		//----------------------------------------------------------------------------------------------------
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = this[position];
			
			var view = convertView;
			if ( convertView == null )
			{
				// SimpleListItem1 holds a single TextView with the id Text1, which is filled
				// below.
				view = context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, parent, false);
			}

			// Only the name is shown, and a reused row simply has its text overwritten.
			var view1 = view.FindViewById<TextView>(Android.Resource.Id.Text1);
			view1.Text = item.Name;
			
			return view;
		}
	}
}
