/*
 * Holds one on/off flag per weekday. The constructor takes them from Sunday to Saturday, matching
 * DayOfWeek values 0 to 6, which IsOn uses directly as the index.
 */
using System;

namespace WellaVio
{
    public class WeekBool
    {
        bool[] array;

        public WeekBool(bool dom, bool seg, bool ter, bool qua, bool qui, bool sex, bool sab)
        {

            array = new bool[7];
            array[0] = dom;
            array[1] = seg;
            array[2] = ter;
            array[3] = qua;
            array[4] = qui;
            array[5] = sex;
            array[6] = sab;
        }

        public bool IsOn(DayOfWeek dow)
        {

            return array[(int)dow];

        }
        public bool IsOn(DateTime date)
        {
            return IsOn(date.DayOfWeek);
        }

        public static WeekBool All { get => new WeekBool(true, true, true, true, true, true, true);  }
        /// <summary>
        /// Each access builds a new instance; DaysOfWeek is on only from Monday through Friday.
        /// </summary>
        public static WeekBool DaysOfWeek { get => new WeekBool(false, true, true, true, true, true, false); }

    } 
}
