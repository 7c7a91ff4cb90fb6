/*
 * Shows groups of logbook entries as a table, with a fixed header row at position 0 followed by
 * one row per group. Count adds one for the header and the indexer subtracts one, so position n
 * maps to group n-1. Each group row is filled by a LogbookTableItemAdapter built over that group,
 * whose child views are added to a LinearLayout up to MaxQuestionsToDisplay. GetItemViewType and
 * ViewTypeCount keep the header and the group rows in separate recycle pools.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.App;
using Android.Util;
using PELRETO.FENVAREN.Logbook;
using System.Collections.Generic;

namespace AndroidFENVAREN.UI.Adapters
{
	///<summary>
	///This class of the logbook table adapter handles binding of data to the user interface.
	///</summary>
	public class LogbookTableAdapter : BaseAdapter<IList<Entry>>
	{
		/// <summary>
		/// Caps how many entries of a group appear in its row; a group of 5 entries shows only its
		/// first 3.
		/// </summary>
		private const int MaxQuestionsToDisplay = 3;
		
		private readonly Activity context;
		private readonly IList<IList<Entry>> entries;
		
		//----------------------------------------------------------------------------------------------------
		public LogbookTableAdapter(Activity context, IList<IList<Entry>> entries) 
		{
			this.context = context;
			this.entries = entries;
		}

		//----------------------------------------------------------------------------------------------------
		public override int Count
		{
			get
			{
				return entries.Count + 1;
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override IList<Entry> this[int position]
		{
			get
			{
				// Position 0 is the header and has no group; position 1 returns entries[0].
				return entries[position - 1];
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override long GetItemId(int position)
		{
			return position;
		}

		//----------------------------------------------------------------------------------------------------
		public override int GetItemViewType(int position)
		{
			return (position == 0) ? 0 : 1;
		}

		//----------------------------------------------------------------------------------------------------
		public override int ViewTypeCount
		{
			get { return 2; }
		}

		//----------------------------------------------------------------------------------------------------
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			Log.Debug("LogbookTableAdapter", "Get view for position {0}", position);

			if (position == 0)
			{
				// The header is inflated anew on every call and ignores convertView.
				var header = context.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null) as TextView;
				header.Text = context.GetString(Resource.String.workorder_logbook_header);
                return header;
			}

			var entries = this[position];

			Log.Debug("LogbookTableAdapter", "Got Item");
				
			// Because of the separate view types, convertView here is a group row built earlier,
			// never the header TextView.
			var view = convertView as LinearLayout;
            if (convertView == null)
			{
				Log.Debug("LogbookTableAdapter", "Creating new view");
				view = context.LayoutInflater.Inflate(Resource.Layout.workorder_logbook_item, null) as LinearLayout;
			}

			// Children left from the group a recycled row showed before are removed before the new
			// group's parts are added.
			view.RemoveAllViews();

			var subAdapter = new LogbookTableItemAdapter(context, entries);
			
			Log.Debug("LogbookTableAdapter", "Creating sub items");
			
			for (var i = 0; i < subAdapter.Count && i < MaxQuestionsToDisplay; i++)
			{
				Log.Debug("LogbookTableAdapter", "Sub item {0}", i);				
				// Each part is inflated fresh with a null convertView, so every bind creates new
				// child views.
				var subView = subAdapter.GetView(i, null, null);
				view.AddView(subView);
			}

			return view;
		}
	}

}
