/*
 * Lets the user pick a date for an answer and reports it as a short date string through the
 * inherited AnswerSetCallback. The report also carries the fragment id, position, list item id and
 * logbook entry location read from the arguments. Android versions up to API 15 get the platform
 * DatePickerDialog, which calls OnDateSet. Newer versions get an AlertDialog around an inflated
 * DatePicker with Apply and Cancel buttons.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidFENVAREN.Services.Tasks;

namespace AndroidFENVAREN.UI.Fragments
{
    public class DatePickerDialogFragment : AnswerSetDialogFragment, DatePickerDialog.IOnDateSetListener
    {
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // Month in the arguments is 1-based while Android's DatePicker uses 0-based months,
            // hence month - 1 below and + 1 when reading back. For example, Month 3 opens the
            // picker at index 2, and index 2 is reported back as month 3.
            var year = Arguments.GetInt("Year");
            var month = Arguments.GetInt("Month");
            var day = Arguments.GetInt("Day");
            
            Dialog dialog;
            // On API 15 and below this fragment is the date-set listener, so the result arrives in
            // OnDateSet.
            if((int)Build.VERSION.SdkInt <= 15)
            {
                dialog = new DatePickerDialog(Activity, this, year, month - 1, day);
                dialog.SetCancelable(true);
            }
            else
            {
                // inflate our layout containing the datepicker view
                var view = Activity.LayoutInflater.Inflate(Resource.Layout.DatePickerDialogFragment, null);
                var picker = view.FindViewById<DatePicker>(Resource.Id.datePicker);
                picker.UpdateDate(year, month - 1, day);

                var builder = new AlertDialog.Builder(Activity);
                builder.SetView(view);
                builder.SetCancelable(true);
                // The picker is read only when Apply is pressed; Cancel reports nothing.
                builder.SetPositiveButton(Resource.String.apply, (s, e) =>
                    {
                        var fragmentId = Arguments.GetInt("FragmentId");
                        var position = Arguments.GetInt("Position");
                        var listItemId = Arguments.GetLong("ListItemID");
                        var entryLocation = new LogbookEntryLocation(Arguments);

                        var date = new DateTime(picker.Year, picker.Month + 1, picker.DayOfMonth);

                        AnswerSetCallback.OnAnswerSet(fragmentId, position, entryLocation, date.ToShortDateString(),
                                                      listItemId, 0);
                    });
                builder.SetNegativeButton(Resource.String.cancel, (s, e) => { });
                builder.SetTitle(Resource.String.selectADate);

                dialog = builder.Create();
            }

            return dialog;
        }

        /// <summary>
        /// Method that get called when the date is set.
        /// </summary>
        /// <param name="view">The date picker</param>
        /// <param name="year">The year selected</param>
        /// <param name="monthOfYear">The month selected</param>
        /// <param name="dayOfMonth">The day selected</param>
        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Uses the same conversion and callback arguments as the Apply handler, so both paths
            // report a date the same way.
            var date = new DateTime(year,monthOfYear + 1,dayOfMonth);

            var fragmentId = Arguments.GetInt("FragmentId");
            var position = Arguments.GetInt("Position");
            var listItemId = Arguments.GetLong("ListItemID");
            var entryLocation = new LogbookEntryLocation(Arguments);

            AnswerSetCallback.OnAnswerSet(fragmentId, position, entryLocation, date.ToShortDateString(), listItemId, 0);
        }
    }
}
