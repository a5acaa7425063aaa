/*
 * Pairs a date with a color and exposes the day of the month as text, so the 7th gives "7".
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing;

namespace WellaVio.Forms.Common
{
    internal class CalendarDay
    {
        public DateTime dt;
        public Color cor;

        public CalendarDay(DateTime dt, Color cor)
        {
            this.dt = dt;
            this.cor = cor;
        }

        public string day { get { return dt.Day.ToString(); } }

    }
}
