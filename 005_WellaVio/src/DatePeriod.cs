/*
 * Models a date range with both ends included, and a list of such ranges. Both test whether a date
 * falls inside, and a range can also list each day it covers.
 */
using WellaVio;
using System;
using System.Collections.Generic;

namespace WellaVio
{
    public class DatePeriod
    {
        DateTime _inicio;
        DateTime _fim;
        public DatePeriod(DateTime inicio, DateTime fim)
        {
            // Swapped so that _inicio is never later than _fim, whatever order the caller passes.
            if (inicio> fim)
            {
                var temp = inicio;
                inicio = fim;
                fim = temp;
            }
            _inicio = inicio;
            _fim = fim;
        }

        public DatePeriod(int ano, int mes)
        {
            // Year is clamped to 1800–2200 and month to 1–12, so (2300, 14) gives 1 to 31 December
            // 2200, both at midnight.
            if (ano < 1800) ano = 1800;
            if (ano > 2200) ano = 2200;
            if (mes < 1) mes = 1;
            if (mes > 12) mes = 12;
            _inicio = new DateTime(ano,mes,1);
            _fim = new DateTime(ano, mes, DateTime.DaysInMonth(ano, mes));
        }
        public DateTime Inicio { get => _inicio;  }
        public DateTime Fim { get => _fim;  }
        public override string ToString()
        {
            return "de " + bgConv.DateToStr(_inicio) + " a " + bgConv.DateToStr(_fim);
        }
        public bool IsIn(DateTime data) { return bgCompare.Dates(data, _inicio) <= 0 && bgCompare.Dates(data, _fim) >= 0; }
        
        public List<DateTime> Datas
        {
            get {
                List<DateTime> res = new List<DateTime>();
                // Steps one day at a time from Inicio, keeping its time of day, for as long as
                // bgCompare.Dates(x, Fim) is non-negative.
                for (var x = Inicio; bgCompare.Dates(x, Fim) >= 0; x = x.AddDays(1))
                    res.Add(x);
                return res;
            }
        }
    }
    public class DatePeriodList : List<DatePeriod>
    {
        public bool IsIn(DateTime data) {
            // True if any period contains the date; an empty list gives false.
            foreach (var item in this)
                if (item.IsIn(data)) return true;
            return false;
        }
    }
}
