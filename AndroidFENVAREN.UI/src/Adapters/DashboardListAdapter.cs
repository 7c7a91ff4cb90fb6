/*
 * Binds dashboard entries to list rows, each with a title, an icon and an optional count. GetView
 * reuses a row only when it is a LinearLayout. It hides the count label when the entry's count is
 * negative, and for entries flagged critical it draws the count in bold with the kColorRed
 * resource.
 */
using Android.Widget;
using Android.Views;
using Android.App;
using System.Collections.Generic;
using AndroidFENVAREN.Services.Tasks;

namespace AndroidFENVAREN.UI.Adapters
{
	///<summary>
	///This class of the dashboard list adapter handles binding of data to the user interface.
	///</summary>
	public class DashboardListAdapter : BaseAdapter<DashboardListItem>
	{
		private readonly Activity context;
		private readonly IList<DashboardListItem> entries;
		
		//----------------------------------------------------------------------------------------------------
		public DashboardListAdapter(Activity context, IList<DashboardListItem> entries) 
		{
			this.context = context;
			this.entries = entries;
		}

		//----------------------------------------------------------------------------------------------------
		public override int Count
		{
			get
			{
				return entries.Count;
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override DashboardListItem this[int position]
		{
			get
			{
				return entries[position];
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override long GetItemId(int position)
		{
			// The row id is the entry's DashboardFilterType cast to int, so two entries with the
			// same filter type share one id.
			return (int)this[position].DashboardFilterType;
		}

		//----------------------------------------------------------------------------------------------------
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = this[position];
			
			var view = convertView;
            if (convertView == null || !(convertView is LinearLayout))
			{
                view = context.LayoutInflater.Inflate(Resource.Layout.dashboard_list_item, parent, false);
			}

			var title = view.FindViewById<TextView>(Resource.Id.dashboard_list_item_title);
			title.Text = item.Title;

			var countLabel = view.FindViewById<TextView>(Resource.Id.dashboard_list_item_count);
			
			// A count of zero is still shown; only negative counts, such as -1, hide the label.
			if (item.Count >= 0)
			{
				countLabel.Text = item.Count.ToString();
				countLabel.Visibility = ViewStates.Visible;
			}
			else
			{
				// Hidden here; the branch above makes it visible again when a recycled row
				// later holds a count.
				countLabel.Visibility = ViewStates.Gone;;
			}

			if (item.IsCritical)
			{
				// The colour is read as a string and parsed with Color.ParseColor, so the resource
				// must resolve to text that ParseColor accepts, such as #RRGGBB.
				var colorString = context.GetString(Resource.Color.kColorRed);
				countLabel.SetTextColor(Android.Graphics.Color.ParseColor(colorString));
				countLabel.SetTypeface(Android.Graphics.Typeface.DefaultBold, Android.Graphics.TypefaceStyle.Bold);
			}

			var iconImageView = view.FindViewById<ImageView>(Resource.Id.dashboard_list_item_icon);
			// IconId is passed straight to SetImageResource, so it must be a drawable resource id.
			iconImageView.SetImageResource(item.IconId);
			
			return view;
		}
	}

}
