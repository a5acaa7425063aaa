/*
 * Converts dates, time spans and decimals to display text. Dates and time spans follow the
 * settings of RegionalSettings.SelectedLanguage. Each method catches its own exceptions and
 * returns a fallback string instead of throwing.
 */
using WellaVio.Regional;
using System;

namespace WellaVio
{
    public class CustomFormatter
    {
        public static string Format(DateTime Value, string Format)
        {
            try
            {
                // A null or empty format uses bgConv.DateToStr. Otherwise the selected language's
                // DateTimeFormat applies, and any exception yields an empty string.
                return string.IsNullOrEmpty(Format) ? bgConv.DateToStr(Value) :
                  Value.ToString(Format, RegionalSettings.SelectedLanguage.Settings.DateTimeFormat);
            }
            catch { return "";  }
        }
        public static LanguageSettings Lang { get => WellaVio.Regional.RegionalSettings.SelectedLanguage.Settings; }

        public static string Format(TimeSpan Value, string Format)
        {
            try
            {
                if (string.IsNullOrEmpty(Format)) return Value.ToString();
                string res = "";
                // Only the first two characters get a total, unwrapped value; the rest get the
                // component values. E.g. 1 day 2 h 30 min with "hh:mm" gives "26" plus ":30", and
                // ":" then becomes Lang.TimeSeparator. A format shorter than two characters makes
                // Substring throw, which gives an empty string.
                string fmt2 = Format.Substring(0, 2);
                switch (fmt2)
                {
                    case "dd":
                        res += ((Int64)Value.TotalDays).ToString();
                        break;
                    case "hh":
                        res += ((Int64)Value.TotalHours).ToString("00");
                        break;
                    case "mm":
                        res += ((Int64)Value.TotalMinutes).ToString("00");
                        break;
                    case "ss":
                        res += ((Int64)Value.TotalSeconds).ToString("00");
                        break;
                    default:
                        res += fmt2;
                        break;

                }
                res += Format.Remove(0, 2);
                return res.Replace("dd", Value.Days.ToString()).Replace("hh", Value.Hours.ToString("00"))
                    .Replace("mm", Value.Minutes.ToString("00")).Replace("ss", Value.Seconds.ToString("00"))
                    .Replace(":",Lang.TimeSeparator);
            }
            catch { return ""; }
        }
        private string Day= Translator.Translate("Day");
        public static string Format(decimal Value, string Format)
        {
            try
            {
                return Value.ToString(Format);
            }
            catch { return Value.ToString(); }
        }
    }
}
