/*
 * Extension helpers that read typed values out of Newtonsoft JSON tokens, and that normalise and
 * format DateTime values. The two JSON readers look up a path with SelectToken and convert what
 * they find, returning the type's default when the path is absent. The date helpers stand alone,
 * except that ToUnix first truncates its input through RemoveFractionalSeconds.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace LanlaNex
{
    public static class DateTimeUtil
    {
        public static T ValueFromObject<T>(this JObject token, string key, string exceptionMessage = null)
        {
            var value = token.SelectToken(key);

            if (value != null)
            {
                try
                {
                    return value.ToObject<T>();
                }
                catch
                {
                    // A failed conversion is swallowed and default is returned only when
                    // exceptionMessage is null, so an empty message still throws here;
                    // ValueFromToken below needs a non-blank message before it throws.
                    if (exceptionMessage != null)
                    {
                        throw new Exception(exceptionMessage);
                    }
                }
            }

            return default;
        }

        public static T ValueFromToken<T>(this JToken token, string key, string exceptionMessage = null)
        {
            var value = token.SelectToken(key);

            if (value != null)
            {
                try
                {
                    return value.ToObject<T>();
                }
                catch
                {
                    if (!string.IsNullOrWhiteSpace(exceptionMessage))
                    {
                        throw new Exception(exceptionMessage);
                    }
                }
            }

            return default;
        }

        public static DateTime? DefaultToNull(this DateTime? dateTime)
        {
            // Any value in year 1 counts as unset, not just DateTime.MinValue itself, so
            // 0001-06-01 also gives null.
            if (dateTime == null)
            {
                return null;
            }
            else if (dateTime.Value.Year == DateTime.MinValue.Year)
            {
                return null;
            }

            return dateTime.Value;
        }

        public static long ToUnix(this DateTime dateTime)
        {
             // For example, 1970-01-01 00:01:30.7 truncates to 00:01:30 and gives 90, and earlier
             // dates give negative counts. Subtract ignores Kind, so a local time is counted as-is
             // with no zone conversion.
             DateTime unixEpoch = new DateTime(1970, 1, 1);
            return (long)(dateTime.RemoveFractionalSeconds().Subtract(unixEpoch)).TotalSeconds;
        }

        public static DateTime RemoveFractionalSeconds(this DateTime d)
        {
            // Rebuilding from the components drops the sub-second ticks, and the result's Kind is
            // Unspecified.
            return new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
        }
        public static void SwapSoFirstDateIsBeforeLast(ref DateTime firstDate, ref DateTime lastDate)
        {
            if(firstDate > lastDate)
            {
                DateTime a = lastDate;
                DateTime b = firstDate;
                firstDate = a;
                lastDate = b;
            }
        }

        public static string GetShowtimeDateTimeString(DateTime TheShowTime)
        {
            // Day names and the AM/PM marker follow the current culture.
            string dayOfTimeString = TheShowTime.ToString("dddd");
            string timeString = TheShowTime.ToString("h:mm tt");


            // Midnight is named after the evening it ends, so Saturday 00:00 returns "Friday at
            // midnight".
            if (TheShowTime.Hour == 0 && TheShowTime.Minute == 0)
            {
                return TheShowTime.AddDays(-1).ToString("dddd") + " at midnight";
            }

            if (TheShowTime.Hour == 12 && TheShowTime.Minute == 0)
            {
                return dayOfTimeString + " at noon";
            }

            // Hours 18 to 23 are evening, so 17:45 falls through to afternoon. Hours 0 to 3, other
            // than exactly 00:00, are night of the same day, so Saturday 01:30 gives "Saturday
            // night at 1:30 AM".
            if (TheShowTime.Hour > 17)
            {
                return dayOfTimeString + " evening at " + timeString;
            }

            if (TheShowTime.Hour < 4)
            {
                return dayOfTimeString + " night at " + timeString;
            }

            if (TheShowTime.Hour < 12)
            {
                return dayOfTimeString + " morning at " + timeString;
            }

            return dayOfTimeString + " afternoon at " + timeString;
        }
    }
}
