/*
 * Renders single logbook entries as question-and-answer parts, which LogbookTableAdapter uses to
 * fill one table row per group. GetView shows the question text followed by a colon, then the
 * answer text or an empty string when there is no answer, and bolds the part at position 0.
 */
using Android.Widget;
using Android.Views;
using Android.App;
using PELRETO.FENVAREN.Logbook;
using System.Collections.Generic;
using Android.Graphics;

namespace AndroidFENVAREN.UI.Adapters
{
	///<summary>
	///This class of the logbook table item adapter handles binding of data to the user interface.
	///</summary>
	public class LogbookTableItemAdapter : BaseAdapter<Entry>
	{
		private readonly Activity context;
		private readonly IList<Entry> entries;
		
		//----------------------------------------------------------------------------------------------------
		public LogbookTableItemAdapter(Activity context, IList<Entry> entries) 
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
		public override Entry this[int position]
		{
			get
			{
				return entries[position];
			}
		}

		//----------------------------------------------------------------------------------------------------
		public override long GetItemId(int position)
		{
			return position;
		}

		//----------------------------------------------------------------------------------------------------
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = this[position];
			
			var view = convertView as LinearLayout;
            if (convertView == null)
			{
				view = context.LayoutInflater.Inflate(Resource.Layout.workorder_logbook_item_part, null) as LinearLayout;
			}

			var title = view.FindViewById<TextView>(Resource.Id.workorder_logbook_question);
			// For example, a question "Pressure" is shown as "Pressure:".
			title.Text = string.Format("{0}:", item.Question.Text);

			var answer = view.FindViewById<TextView>(Resource.Id.workorder_logbook_answer);
			// An entry with a null answer shows an empty answer field.
			answer.Text = item.Answer != null ? item.Answer.Text : string.Empty;

			// Only position 0 gets bold text. Other positions keep the layout's default typeface,
			// which holds because LogbookTableAdapter always passes a null convertView, so each
			// part is freshly inflated.
			if (position == 0)
			{
				title.SetTypeface(Typeface.Default, TypefaceStyle.Bold);
				answer.SetTypeface(Typeface.Default, TypefaceStyle.Bold);
			}
			
			return view;
		}
	}
}
