/*
 * Turns dates and durations into text for the selected regional language, and returns an empty
 * string whenever formatting throws. A date with no format goes through bgConv.DateToStr.
 * Otherwise the language's DateTimeFormat supplies the culture data. A duration has its dd, hh, mm
 * and ss tokens filled in, and its colons become the language's time separator.
 */
using System;
using System.Collections.Generic;
using WellaVio.Regional;

namespace WellaVio.Forms.GLOBAL
{
    public class CustomFormatter
    {
        public static String Format(DateTime Value, String Format)
        {
            try
            {
                return String.IsNullOrEmpty(Format) ? bgConv.DateToStr(Value, "") : Value.ToString(Format, RegionalSettings.SelectedLanguage.Settings.DateTimeFormat);
            }
            catch { return ""; }
        }

        public static LanguageSettings Lang => RegionalSettings.SelectedLanguage.Settings;

        String Day = "Day";

        public static String Format(TimeSpan Value, String Format)
        {
            try
            {
                if (String.IsNullOrEmpty(Format))
                    return Value.ToString();
                String Start = "";
                // A format shorter than two characters makes Substring throw, so the result is an
                // empty string.
                String FC = Format.Substring(0, 2);
                // The leading token carries the whole total, so it can exceed its unit: 1 day
                // 2:03:04 with "hh:mm:ss" starts as "26", and the later tokens then give
                // "26:03:04".
                String All = (FC == "dd" ? Start + ((long)Value.TotalDays).ToString() :
                              FC == "hh" ? Start + ((long)Value.TotalHours).ToString("00") :
                              FC == "mm" ? Start + ((long)Value.TotalMinutes).ToString("00") :
                              FC == "ss" ? Start + ((long)Value.TotalSeconds).ToString("00") :
                              Start + FC)
                + Format.Remove(0, 2);
                return All.Replace("dd", Value.Days.ToString()).Replace("hh", Value.Hours.ToString("00")).Replace("mm", Value.Minutes.ToString("00")).Replace("ss", Value.Seconds.ToString("00"))
                    .Replace(":", Lang.TimeSeparator);
            }
            catch { return ""; }
        }
    }
}
