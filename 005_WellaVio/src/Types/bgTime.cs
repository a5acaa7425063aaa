/*
 * Stores a time of day as a DateTime pinned to one fixed date, so two values compare by hour,
 * minute and second alone. Comparisons go through Date. For a default-constructed value, whose
 * year is below 1900, Date first replaces the stored value with a fixed midnight.
 */
using System;

namespace WellaVio.Types
{
    public struct bgTime : IComparable, IComparable<bgTime>
    {
        DateTime _date;

        public bgTime(DateTime date)
        {
            // Drops the date part and the milliseconds, so 14:30:05.500 on any day is kept as
            // 14:30:05.
            _date = new DateTime(2007, 1, 1, date.Hour, date.Minute, date.Second);
        }
        public DateTime Date
        {
            get { return GetDate(); }
        }

        private DateTime GetDate()
        {
            if (_date.Year < 1900)
                _date = new DateTime(1900, 1, 1);
            return _date;
        }

        public static DateTime Now
        {
            get
            {
                try { return DateTime.Now; }
                catch (Exception ex) { LogWriter.WriteError("bgTime.Now", ex); }
                return Default;
            }
        }
        public static DateTime Default
        {
            get
            {
                try { return new DateTime(1800, 1, 1); }
                catch (Exception ex) { LogWriter.WriteError("bgTime.Now", ex); }
                return DateTime.MinValue;
            }
        }
        public override string ToString()
        {
            return bgConv.TimeToStr(_date);
        }
        public int CompareTo(object obj)
        {
            // A null argument sorts before this value. A non-bgTime argument makes the cast throw,
            // and that case also returns 1.
            try { return (obj != null) ? Date.CompareTo(((bgTime)obj).Date) : 1; }
            catch { return 1; }
        }
        public int CompareTo(bgTime other)
        {
            return Date.CompareTo(other.Date);
        }
        /// <summary>
        /// Gives the number of days in the current year, 365 or 366, read as the day number of its
        /// last day.
        /// </summary>
        public static int YearDays()
        {
            var now = Now;
            now = new DateTime(now.Year, 12, 31);
            return now.DayOfYear;
        }
    }
}
