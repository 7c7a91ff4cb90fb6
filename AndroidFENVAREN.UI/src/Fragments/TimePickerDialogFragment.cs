/*
 * Asks for a time of day and reports it as today's date at that hour and minute, formatted with
 * ToShortTimeString. On API 15 and below it uses the platform TimePickerDialog with this fragment
 * as its listener, so OnTimeSet reports the answer. On newer versions it places a TimePicker in an
 * AlertDialog whose Save button reads the picker and reports the answer the same way. Both paths
 * read the starting hour, the minute, the 24-hour flag and the callback data from the arguments.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidFENVAREN.Services.Tasks;

namespace AndroidFENVAREN.UI.Fragments
{
    public class TimePickerDialogFragment : AnswerSetDialogFragment, Android.App.TimePickerDialog.IOnTimeSetListener
    {
        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            int hour = Arguments.GetInt("Hour");
            int minute = Arguments.GetInt("Minute");
            bool is24Hour = Arguments.GetBoolean("Is24Hour");

            if ((int)Android.OS.Build.VERSION.SdkInt <= 15)
            {
                var ret = new Android.App.TimePickerDialog(
                    this.Activity, this, hour, minute, is24Hour);

                ret.SetCancelable(true);

                return ret;
            }
            else
            {
                TimePicker timePicker = new TimePicker(Activity);
                // These TimePicker properties take the boxed Java types through the binding.
                timePicker.SetIs24HourView(new Java.Lang.Boolean(is24Hour));
                timePicker.CurrentHour = new Java.Lang.Integer(hour);
                timePicker.CurrentMinute = new Java.Lang.Integer(minute);

                var builder = new Android.App.AlertDialog.Builder(Activity);
                builder.SetView(timePicker);
                builder.SetCancelable(true);

                builder.SetPositiveButton(
                    Resource.String.save,
                    (s, e) =>
                    {
                        var fragmentId = Arguments.GetInt("FragmentId");
                        var position = Arguments.GetInt("Position");
                        var listId = Arguments.GetLong("ListItemID");
                        var location = new LogbookEntryLocation(Arguments);

                        DateTime temp = DateTime.Now;
                        // Only the hour and minute matter; the date parts are today's and the
                        // seconds are zero. Example: 14:05 becomes today at 14:05:00, shown as
                        // "2:05 PM" or "14:05" depending on culture.
                        var time = new DateTime(temp.Year, DateTime.Now.Month, DateTime.Now.Day,
                            (int)timePicker.CurrentHour, (int)timePicker.CurrentMinute, 0);

                        AnswerSetCallback.OnAnswerSet(
                            fragmentId, position, location, time.ToShortTimeString(), listId, 0);
                    });

                // Cancel does nothing extra; the dialog closes on its own.
                builder.SetNegativeButton(Resource.String.cancel, (s, e) => { });
                builder.SetTitle(Resource.String.time);

                return builder.Create();
            }
        }

        /// <summary>
        /// Called by the platform TimePickerDialog on older APIs, and builds the same answer as the
        /// Save button.
        /// </summary>
        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            var temp = DateTime.Now;
            var time = new DateTime(temp.Year, DateTime.Now.Month, DateTime.Now.Day,
                hourOfDay, minute, 0);

            int fragmentId = Arguments.GetInt("FragmentId");
            int position = Arguments.GetInt("Position");
            long listId = Arguments.GetLong("ListItemID");
            var location = new LogbookEntryLocation(Arguments);
        
            AnswerSetCallback.OnAnswerSet(
                fragmentId, position, location, time.ToShortTimeString(), listId, 0);
        }
    }
}
