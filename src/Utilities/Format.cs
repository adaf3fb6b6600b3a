using System;

namespace Com.TeldeRen.WinRichCopy.Utilities
{
    public static class Format
    {
        /// <summary>
        /// Formats a time span in minutes as "mm:ss.fff"; the minutes are the total minutes, not
        /// wrapped at 60. Example: 1 min 5.25 s gives "01:05.250", 90 min gives "90:00.000".
        /// </summary>
        public static string FormatTimeSpanMin(TimeSpan ts)
        {
            return string.Format("{0:00}:{1:00}.{2:000}", (long)ts.TotalMinutes, ts.Seconds, ts.Milliseconds);
        }
    }
}
