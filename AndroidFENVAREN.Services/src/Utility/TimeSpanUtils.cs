/*
 * Formats a duration as a short label in minutes, hours or days; it returns null when there is no
 * value or the duration is under 15 minutes.
 */
using System;
using System.Globalization;

namespace AndroidFENVAREN.Services.Utility
{
	public static class TimeSpanUtils
	{
		public static string GetShortText(TimeSpan? input)
		{
			if (!input.HasValue)
			{
				return null;
			}

			var span = input.Value;

			if (span.TotalMinutes < 15)
			{
				return null;
			}

			if (span.TotalMinutes < 60)
			{
				var minutes = span.TotalMinutes;
				// The format rounds to whole units, e.g. 59.6 minutes gives "60m" and 100 minutes
				// gives "2h".
				return minutes.ToString("0m", CultureInfo.InvariantCulture);
			}

			if (span.TotalHours < 24)
			{
				var hours = span.TotalHours;
				return hours.ToString("0h", CultureInfo.InvariantCulture);
			}

			return span.TotalDays.ToString("0d", CultureInfo.InvariantCulture);
		}
	}
}
