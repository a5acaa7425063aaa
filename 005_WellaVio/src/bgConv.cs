using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Security.Cryptography;
using WellaVio.Regional;
using WellaVio.Data;

namespace WellaVio
{
    /// <summary>
    /// Static conversion helpers. Most read RegionalSettings.SelectedLanguage.Settings on every
    /// call, so results follow the currently selected language.
    /// </summary>
    public class bgConv
    {
        


        /// <summary>
        /// Converte a data dada para o formato yyyy-MM-dd HH:mm:ss como utilizado no MXReader
        /// </summary>
        /// <param name="data">Data a converter</param>
        public static string DataToMXReader(DateTime data)
        {
            // Built field by field, so the output uses '-' and ':' whatever the current culture.
            // The year is padded to four digits and the other fields to two.
            return data.Year.ToString("0000") + "-"
                + data.Month.ToString("00") + "-"
                + data.Day.ToString("00") + " "
                + data.Hour.ToString("00") + ":"
                + data.Minute.ToString("00") + ":"
                + data.Second.ToString("00");
        }

        /// <summary>
        /// Converte a hora dada para o formato HH:mm:ss como utilizado no MXReader
        /// </summary>
        /// <param name="data">Hora a converter</param>
        public static string TimeToMXReader(DateTime data)
        {
            // Fixed HH:mm:ss on a 24-hour clock, independent of culture.
            return data.Hour.ToString("00") + ":"
                + data.Minute.ToString("00") + ":"
                + data.Second.ToString("00");
        }



        /// <summary>
        /// Calcula o numero da semana que essa data pertence
        /// </summary>
        /// <param name="dtPassed">Data a verificar</param>
        public static int GetWeekNumber(DateTime dtPassed)
        {

            CultureInfo ciCurr = CultureInfo.CurrentCulture;
            // FirstFullWeek puts days before the first full Monday-based week into the last week
            // of the previous year. So these numbers can differ from GetDate's, where week 1
            // always contains 1 January.
            return ciCurr.Calendar.GetWeekOfYear(dtPassed, CalendarWeekRule.FirstFullWeek, DayOfWeek.Monday);
        }

        /// <summary>
        /// Calcula a primeira ou ultima data , inicio semana a partir da semana, e ano dado
        /// </summary>
        /// <param name="semana">Semana</param>
        /// <param name="ano">Ano</param>
        /// <param name="inicio">true para o comeco, false para o fim</param>
        public static DateTime GetDate(int semana, int ano, bool inicio)
        {
            // Week 1 starts on the Monday on or before 1 January, so it always contains that day.
            // When 1 January is a Wednesday, week 1 begins two days earlier, in the previous year.
            DateTime dp = new DateTime(ano, 01, 01);
            while (dp.DayOfWeek.ToString() != DayOfWeek.Monday.ToString())
                dp = dp.AddDays(-1.0);
            // The end is the Sunday six days after that week's start: start + 7 * semana - 1 days.
            if (inicio)
                return dp.AddDays((semana-1) * 7.0);
            else
                return dp.AddDays((semana) * 7.0 - 1);

        }




        /// <summary>
        /// Converte um carater para um DigiCash Comp
        /// </summary>
        /// <param name="c">Carater a converter</param>
        public static char CharToComp(char c)
        {
            // Printable ASCII, codes 32 to 126, passes through unchanged.
            if ((c >= 65 && c <= 90) || (c >= 32 && c <= 126))
                return c;


            // The listed accented letters fold to the lowercase base letter, whether the input is
            // upper or lower case.
            switch (c)
            {
                case 'À': case 'Á': case 'Â': case 'Ã': case 'Ä': case 'à': case 'á': case 'â': case 'ã': case 'ä':
                    return 'a';
                case 'Ç': case 'ç':
                    return 'c';
                case 'È': case 'É': case 'Ê': case 'Ë': case 'è': case 'é': case 'ê': case 'ë':
                    return 'e';
                case 'Ì': case 'Í': case 'Î': case 'Ï': case 'ì': case 'í': case 'î': case 'ï':
                    return 'i';
                case 'Ñ': case 'ñ':
                    return 'n';
                case 'Ò': case 'Ó': case 'Ô': case 'Õ': case 'Ö': case 'ò': case 'ó': case 'ô': case 'õ': case 'ö':
                    return 'o';
                case 'Ù': case 'Ú': case 'Û': case 'Ü': case 'ù': case 'ú': case 'û': case 'ü':
                    return 'u';
            }

            // Any other character gives 0, which StrToComp treats as a signal to drop it.
            return (char)0;
        }

        /// <summary>
        /// Converte um inteiro para uma string
        /// </summary>
        /// <param name="i">Valor</param>
        public static string ToStr(int i)
        {
            return i.ToString();
        }

        /// <summary>
        /// Converte um inteiro para uma string
        /// </summary>
        /// <param name="i">Valor</param>
        public static string ToStr(long i)
        {
            return i.ToString();
        }

        /// <summary>
        /// Converte uma string para um inteiro
        /// </summary>
        /// <param name="s">String</param>
        public static int StrToInt(string s)
        {
            return ToInt(s);
        }

        /// <summary>
        /// Converte uma string para um inteiro
        /// </summary>
        /// <param name="s">String</param>
        public static int ToInt(String s)
        {
            if (s == null) return 0;

            try
            {
                int result = 0;
                // Digits are collected from anywhere in the text and everything else is skipped,
                // so "1a2b3" gives 123. A '-' anywhere makes the result negative, as in "12-3"
                // giving -123. Null gives 0.
                for (int i = 0; i < s.Length; i++)
                {
                    if (s[i] >= '0' && s[i] <= '9')
                        result = result * 10 + (s[i] - '0');
                }

                for (int i = 0; i < s.Length; i++)
                {
                    if (s[i] == '-')
                    {
                        result *= -1;
                    }
                }

                return result;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Converte uma string para um inteiro
        /// </summary>
        /// <param name="s">String</param>
        public static int ToInt(char s)
        {
            // Gives the digit's value for '0' to '9' and 0 for anything else.
            try
            {
                int result = 0;
                if (s >= '0' && s <= '9')
                    result = result * 10 + (s - '0');
             
                return result;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Converte uma string para um long
        /// </summary>
        /// <param name="s">String</param>
        public static long ToLong(string s)
        {
            // Same scanning rules as ToInt(string), but in a long.
            if (s == null) return 0;

            try
            {
                long result = 0;
                for (int i = 0; i < s.Length; i++)
                {
                    if (s[i] >= '0' && s[i] <= '9')
                        result = result * 10 + (s[i] - '0');
                }

                for (int i = 0; i < s.Length; i++)
                {
                    if (s[i] == '-')
                    {
                        result *= -1;
                    }
                }

                return result;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Converte uma string para um long
        /// </summary>
        /// <param name="s">String</param>
        public static long StrToLong(string s)
        {
            return ToLong(s);
        }


        #region double


        /// <summary>
        /// Converte um numero para uma string com os simbolos regionais da aplicação
        /// </summary>
        /// <param name="value">Valor</param>
        public static string ToStr(double value)
        {
            return ToStr(value, RegionalSettings.SelectedLanguage.Settings.MoneyDecimal);
        }

        /// <summary>
        /// Converte um numero para uma string com os simbolos regionais da aplicação
        /// </summary>
        /// <param name="value">Valor</param>
        /// <param name="decinalPalces">Decimais</param>
        public static string ToStr(double value, int decinalPalces)
        {
            NumberFormatInfo nfi = new NumberFormatInfo { NumberDecimalSeparator = RegionalSettings.SelectedLanguage.Settings.DecimalSymbol, NumberGroupSeparator = RegionalSettings.SelectedLanguage.Settings.GroupSymbol };
            // For 2 places the format is "#,0.00". The custom NumberFormatInfo keeps the default
            // group size of three, so 1234.5 prints as 1,234.50 with the language's symbols in
            // place of ',' and '.'.
            return value.ToString("#,0." + "".PadRight(decinalPalces, '0'), nfi);
        }

        #endregion



        #region DateTime
        /// <summary>
        /// Converte uma data para um formato longo
        /// </summary>
        /// <param name="dt">Data</param>
        public static string DateToLongStr(DateTime dt)
        {

            int Dia = dt.Day;
            int mes = dt.Month;
            int ano = dt.Year;

            // DateMonths must hold at least twelve names, because the month is used as an index
            // without a check.
            return Dia.ToString() + Translator.Translate(" of ") + RegionalSettings.SelectedLanguage.Settings.DateMonths[mes - 1] + Translator.Translate(" of ") + ano.ToString("0000");
        }


        /// <summary>
        /// Converte uma string para uma data, de acordo com as configuracoes da aplicacao
        /// </summary>
        /// <param name="s">String</param>
        public static DateTime ToDate(string s)
        {
            return ToDate(s, RegionalSettings.SelectedLanguage.Settings.DateSeparator);
        }

        /// <summary>
        /// Converte uma string para uma data, de acordo com as configuracoes da aplicacao
        /// </summary>
        /// <param name="s">String</param>
        /// <param name="DateSeparator">String</param>
        public static DateTime ToDate(string s, string DateSeparator)
        {
            return ToDate(s, DateSeparator, RegionalSettings.SelectedLanguage.Settings.DateShortFormat);
        }

        /// <summary>
        /// Converte uma string para uma data, de acordo com as configuracoes da aplicacao
        /// </summary>
        /// <param name="s">String</param>
        /// <param name="DateSeparator">String</param>
        /// <param name="DateShortFormat">String</param>
        public static DateTime ToDate(string s, string DateSeparator, string DateShortFormat)
        {
            string d = "";
            string m = "";
            string y = "";

            // The text before the first space is the date. The text after it is an optional time,
            // which must have all three h:m:s fields.
            string[] tStr = s.Split(' ');
            string[] dStr = tStr[0].Split(new string[] { DateSeparator }, StringSplitOptions.None);
            // Each character of DateShortFormat names the field at that position, so with "dmy"
            // the parts are read as day, month and year. The format must not be longer than the
            // number of parts, or the indexing throws.
            for (int i = 0; i < DateShortFormat.Length; i++)
            {
                switch (DateShortFormat[i])
                {
                    case 'd': d = dStr[i]; break;
                    case 'm': m = dStr[i]; break;
                    case 'y': y = dStr[i]; break;
                }
            }

            if (tStr.Length <= 1)
                return new DateTime(ToInt(y), ToInt(m), ToInt(d));

            string[] hStr = tStr[1].Split(':');

            return new DateTime(ToInt(y), ToInt(m), ToInt(d), ToInt(hStr[0]), ToInt(hStr[1]), ToInt(hStr[2]));
        }

        /// <summary>
        /// Converte uma data para uma string de acordo com as configuracoes da aplicacao
        /// </summary>
        /// <param name="dt">Data a converter</param>
        /// <param name="sep">Separador a utilizar</param>
        public static string DateToStrSQL(DateTime dt, string sep = "")
        {
            int Dia = dt.Day;
            int mes = dt.Month;
            int ano = dt.Year;
            return ano.ToString("0000") + sep + mes.ToString("00") + sep + Dia.ToString("00");
        }

        /// <summary>
        /// Converte uma data para uma string de acordo com as configuracoes da aplicacao
        /// </summary>
        /// <param name="dt">Data a converter</param>
        /// <param name="forcesep">Separador a utilizar</param>
        public static string DateToStr(DateTime dt, string forcesep = "")
        {

            int Dia = dt.Day;
            int mes = dt.Month;
            int ano = dt.Year;

            string DateShortFormat = RegionalSettings.SelectedLanguage.Settings.DateShortFormat;
            string DateSeparator = RegionalSettings.SelectedLanguage.Settings.DateSeparator;

            // An empty forcesep keeps the language separator; any other value replaces it.
            if (!string.IsNullOrEmpty(forcesep))
                DateSeparator = forcesep;

            // Fields are placed by the same position rule ToDate reads, so both methods with the
            // same settings read back each other's output.
            string[] values = new string[DateShortFormat.Length];
            for (int i = 0; i < DateShortFormat.Length; i++)
            {
                switch (DateShortFormat[i])
                {
                    case 'd': values[i] = Dia.ToString("00"); break;
                    case 'm': values[i] = mes.ToString("00"); break;
                    case 'y': values[i] = ano.ToString(); break;
                }
            }

            string s = "";
            for (int i = 0; i < DateShortFormat.Length; i++)
            {
                if (s.Length > 0) s += DateSeparator;
                s += values[i];
            }
            return s;

        }

        /// <summary>
        /// Converte uma data para uma string de acordo com as configuracoes da aplicacao
        /// </summary>
        /// <param name="dt">Data a converter</param>
        /// <param name="Long">Passar true para converter para formato longo</param>
        public static string DateToStr(DateTime dt, bool Long)
        {
            if (!Long)
                return DateToStr(dt, "");

            // The long form only drops the zero padding of day and month, so 5 appears instead of
            // 05. It always uses the language separator.
            int Dia = dt.Day;
            int mes = dt.Month;
            int ano = dt.Year;

            string DateShortFormat = RegionalSettings.SelectedLanguage.Settings.DateShortFormat;
            string DateSeparator = RegionalSettings.SelectedLanguage.Settings.DateSeparator;

            string[] values = new string[DateShortFormat.Length];
            for (int i = 0; i < DateShortFormat.Length; i++)
            {
                switch (DateShortFormat[i])
                {
                    case 'd': values[i] = Dia.ToString(); break;
                    case 'm': values[i] = mes.ToString(); break;
                    case 'y': values[i] = ano.ToString(); break;
                }
            }

            string s = "";
            for (int i = 0; i < DateShortFormat.Length; i++)
            {
                if (s.Length > 0) s += DateSeparator;
                s += values[i];
            }
            return s;
        }


        /// <summary>
        /// Converte um numero de mes para o mes correspondente de acordo com o idioma
        /// </summary>
        /// <param name="mes">Numero de meses</param>
        public static string MonthToStr(int mes)
        {
            // Also returns "" when the language table has fewer names than mes.
            if (mes > 0 && mes <= 12 && RegionalSettings.SelectedLanguage.Settings.DateMonths.Length >= mes )
                return RegionalSettings.SelectedLanguage.Settings.DateMonths[mes - 1];

            return "";
        }

        /// <summary>
        /// Converte uma data para uma string de acordo com a opcao passada
        /// </summary>
        /// <param name="dt">Data a converter</param>
        /// <param name="dateFormats">Formato a utilizar</param>
        public static string DateToStr(DateTime dt, DateFormats dateFormats)
        {

            switch (dateFormats)
            {
                case DateFormats.Short:
                    return DateToStr(dt, "");
                case DateFormats.Long:
                    return DateToStr(dt, true);
                case DateFormats.Initials:
                    
                
                    // DateDays is indexed by DayOfWeek, where Sunday is 0. The initials are the
                    // first three characters, or the whole name if it is shorter.
                    string day = RegionalSettings.SelectedLanguage.Settings.DateDays[(int)dt.DayOfWeek];
                    return day.Length < 3 ? day : day.Substring(0,3);

                default : return "";
            }
        }

        /// <summary>
        /// Converte uma data para uma string com o dia da semana correspondente, de acordo com o idioma
        /// </summary>
        /// <param name="dt">Data a converter</param>
        public static string DayToStr(DateTime dt)
        {
           return RegionalSettings.SelectedLanguage.Settings.DateDays[(int)dt.DayOfWeek];
        }

        /// <summary>
        /// Converte um numero de dia da semana para a string correspondente, de acordo com o idioma
        /// </summary>
        /// <param name="day">Dia da semana, onde 0 = Domingo</param>
        public static string DayToStr(int day)
        {
            // day runs from 0 for Sunday to 6; other values throw from the array index.
            return RegionalSettings.SelectedLanguage.Settings.DateDays[day];
        }



        /// <summary>
        /// Converte um DateTime para uma string com a hora formatada de acordo com o formato h - horas, m - minutos, s - segundos
        /// </summary>
        /// <param name="dt">Data a converter</param>
        public static string TimeToStr(DateTime dt)
        {
            return TimeToStr(dt, "");
        }


        /// <summary>
        /// Converte um DateTime para uma string com a hora formatada de acordo com o formato h - horas, m - minutos, s - segundos
        /// </summary>
        /// <param name="dt">Data a converter</param>
        /// <param name="format">Formato a utilizar ex hms</param>
        public static string TimeToStr(DateTime dt, string format) // Ex hms , mh
        {
            // An empty format means "hms".
            if (format.Length == 0) format = "hms";

            int Hora = dt.Hour;
            int Minutos = dt.Minute;
            int Segundos = dt.Second;

            string res = "";
            for (int i = 0; i < format.Length; i++)
            {
                string v;
                // Unknown letters add nothing, not even a separator, so "hxm" gives the same as
                // "hm".
                switch (format[i])
                {
                    case 'h':
                        v = Hora.ToString();
                        if (v.Length == 1) v = "0" + v;
                        break;
                    case 'm':
                        v = Minutos.ToString();
                        if (v.Length == 1) v = "0" + v;
                        break;
                    case 's':
                        v = Segundos.ToString();
                        if (v.Length == 1) v = "0" + v;
                        break;
                    default: v = ""; break;
                }

                if (v.Length > 0)
                {
                    if (res.Length > 0) res += RegionalSettings.SelectedLanguage.Settings.TimeSeparator;
                    res += v;
                }
            }
            return res;
        }

        /// <summary>
        /// Converte uma string para um DateTime, e considera apenas a hora
        /// </summary>
        /// <param name="s">String a converter</param>
        public static DateTime StrToTime(string s)
        {
            return ToTime(s);
        }

        /// <summary>
        /// Converte uma string para um DateTime, e considera apenas a hora
        /// </summary>
        /// <param name="s">String a converter</param>
        public static DateTime ToTime(string s)
        {
            try
            {
                string h = "";
                string m = "";
                string ss = "";

                int c = 0;
                for (int i = 0; i < s.Length; i++)
                {
                    if (s[i] == ':') c++;
                    else
                    {
                        // Every colon after the second keeps feeding the seconds text, so
                        // "1:2:3:4" reads the seconds as 34.
                        switch (c)
                        {
                            case 0: h += s[i]; break;
                            case 1: m += s[i]; break;
                            default: ss += s[i]; break;
                        }
                    }
                }
                DateTime dt = DateTime.Now;
                int hora = ToInt(h);
                int minutos = ToInt(m);
                int segundos = ToInt(ss);

                // Out-of-range fields wrap rather than fail: 25 hours becomes 1, and 75 minutes
                // becomes 15.
                int hh = hora % 24;
                int mm = minutos % 60;
                int ssex = segundos % 60;

                // Each step subtracts the current component and adds the target, so the date stays
                // that of the base value. Milliseconds are not reset.
                dt = dt.AddHours(-dt.Hour + hh);
                dt = dt.AddMinutes(-dt.Minute + mm);
                dt = dt.AddSeconds(-dt.Second + ssex);

                return dt;
            }
            catch (Exception)
            {
                // Any failure, such as a null s, gives the current time.
                return DateTime.Now;

            }
        }



        /// <summary>
        /// Converte uma string para um DateTime, e considera apenas a hora
        /// </summary>
        /// <param name="s">String a converter</param>
        public static DateTime ToTime(string s , DateTime dt )
        {
            try
            {
                string h = "";
                string m = "";
                string ss = "";

                int c = 0;
                for (int i = 0; i < s.Length; i++)
                {
                    if (s[i] == ':') c++;
                    else
                    {
                        switch (c)
                        {
                            case 0: h += s[i]; break;
                            case 1: m += s[i]; break;
                            default: ss += s[i]; break;
                        }
                    }
                }
             
                int hora = ToInt(h);
                int minutos = ToInt(m);
                int segundos = ToInt(ss);

                int hh = hora % 24;
                int mm = minutos % 60;
                int ssex = segundos % 60;

                // The date and milliseconds of dt are kept; only hours, minutes and seconds
                // change. On failure dt comes back unchanged.
                dt = dt.AddHours(-dt.Hour + hh);
                dt = dt.AddMinutes(-dt.Minute + mm);
                dt = dt.AddSeconds(-dt.Second + ssex);            

                return dt;
            }
            catch (Exception)
            {
                return dt;
            }
        }


        #endregion

        #region Money
        /// <summary>
        /// Converte uma string para um valor monetario, de acordo com a moeda e as configuracoes da aplicacao
        /// </summary>
        /// <param name="money">Valor a converter</param>
        public static decimal StrToMoney(string money)
        {
            // money must not be null, and MoneySymbol must not be empty. string.Replace throws for
            // either, outside ToDecimal's own catch.
            return ToDecimal(money.Replace(RegionalSettings.SelectedLanguage.Settings.MoneySymbol, ""));
        }

        /// <summary>
        /// Converte uma moeda para uma string de acordo com a moeda e as configuracoes da aplicacao
        /// </summary>
        /// <param name="value">Valor</param>
        public static string MoneyToStr(decimal value)
        {
            return ToStr(value);
        }

        /// <summary>
        /// Converte uma moeda para uma string de acordo com a moeda e as configuracoes da aplicacao
        /// </summary>
        /// <param name="value">Valor</param>
        /// <param name="casasdecimais">Casas decimais</param>
        public static string MoneyToStr(decimal value, int casasdecimais)
        {
            return ToStr(value, casasdecimais);
        }


        /// <summary>
        /// Converte uma moeda para uma string de acordo com a moeda e as configuracoes da aplicacao
        /// </summary>
        /// <param name="value">Valor</param>
        public static string ToStr(decimal value)
        {
            return ToStr(value, RegionalSettings.SelectedLanguage.Settings.MoneyDecimal);
        }


        /// <summary>
        /// Converte uma moeda para uma string de acordo com a moeda e as configuracoes da aplicacao
        /// </summary>
        /// <param name="value">Valor</param>
        public static string GetSymbolToStr(decimal value)
        {
            // Invariant text always uses '.', which is then swapped for the language's symbol. No
            // grouping or rounding is applied, and the decimal's scale is kept, so 1.50m gives
            // "1,50" when ',' is DecimalSymbol.
            string r = value.ToString(CultureInfo.InvariantCulture).Replace(".", RegionalSettings.SelectedLanguage.Settings.DecimalSymbol);

            switch (RegionalSettings.SelectedLanguage.Settings.MoneyFormat)
            {
                case MoneyFormats.Before:
                    r = RegionalSettings.SelectedLanguage.Settings.MoneySymbol + r;
                    break;
                case MoneyFormats.After:
                    r += RegionalSettings.SelectedLanguage.Settings.MoneySymbol;
                    break;
                case MoneyFormats.Decimal:
                    // A whole value has no separator to replace, so in this format it shows no
                    // money symbol.
                    r = r.Replace(RegionalSettings.SelectedLanguage.Settings.DecimalSymbol, RegionalSettings.SelectedLanguage.Settings.MoneySymbol);
                    break;
            }

            return r;
        }


        /// <summary>
        /// Converte uma moeda para uma string de acordo com a moeda e as configuracoes da aplicacao
        /// </summary>
        /// <param name="value">Valor</param>
        /// <param name="decinalPalces">Casas decimais</param>
        /// <returns></returns>
        public static string ToStr(decimal value, int decinalPalces)
        {
            return ToStr(value, decinalPalces, true, "");
        }
        /// <summary>
        /// Converte uma moeda para uma string de acordo com a moeda e as configuracoes da aplicacao
        /// </summary>
        /// <param name="value">Valor</param>
        /// <param name="decinalPalces">Casas decimais</param>
        /// <param name="moneysimbol">True para indicar se o valor é relativo a moeda</param>
        /// <param name="dsimbol">Simbolo a utilizar nos decimais</param>
        public static string ToStr(decimal value, int decinalPalces, bool moneysimbol, string dsimbol)
        {


            int casasdecimais = decinalPalces;

            // A decinalPalces of -1 selects the language's MoneyDecimal.
            if (casasdecimais == -1) casasdecimais = RegionalSettings.SelectedLanguage.Settings.MoneyDecimal;

            // After rounding to casasdecimais places, the fractional part times Propotion is a
            // whole number, so the Ceiling below does not change it. For example, 1234.567 at two
            // places becomes 1234.57, and decimalPart is 57.
            value = Arredondamento(value, casasdecimais);

            long Propotion = 1;
            for (int i = 0; i < casasdecimais; i++)
                Propotion *= 10;

            string DecimalSymbol = dsimbol;

            if ( string.IsNullOrEmpty(DecimalSymbol) )
                DecimalSymbol = RegionalSettings.SelectedLanguage.Settings.DecimalSymbol;

            // The sign is stripped here and added back at the very end, so it goes in front of the
            // money symbol too.
            bool isNegative = value < 0;
            if (isNegative)
                value = -value;

            long integerPart = (long)Math.Truncate(value);
            int decimalPart = (int)Math.Ceiling((value * Propotion) - (integerPart * Propotion));

            string stringIntegral = integerPart.ToString();
            // Separators go in from the highest group down, at positions counted from the right
            // end, so earlier inserts on the left do not shift later ones. With ',' as
            // GroupSymbol, 1234567 becomes 1,234,567. Only four inserts exist, so past 15 digits
            // the leftmost group holds more than three digits.
            if (stringIntegral.Length > 12)
                stringIntegral = stringIntegral.Insert(stringIntegral.Length - 12, RegionalSettings.SelectedLanguage.Settings.GroupSymbol);

            if (stringIntegral.Length > 9)
                stringIntegral = stringIntegral.Insert(stringIntegral.Length - 9, RegionalSettings.SelectedLanguage.Settings.GroupSymbol);

            if (stringIntegral.Length > 6)
                stringIntegral = stringIntegral.Insert(stringIntegral.Length - 6, RegionalSettings.SelectedLanguage.Settings.GroupSymbol);

            if (stringIntegral.Length > 3)
                stringIntegral = stringIntegral.Insert(stringIntegral.Length - 3, RegionalSettings.SelectedLanguage.Settings.GroupSymbol);

            // PadLeft restores the leading zeros of the fraction. For example, 0.05 at two places
            // gives decimalPart 5 and a footer of "05".
            string stringFooter = decimalPart.ToString().PadLeft(casasdecimais, '0').Substring(0, casasdecimais);

            string stringCurrency;

            if (moneysimbol)
            {

                switch (RegionalSettings.SelectedLanguage.Settings.MoneyFormat)
                {
                    case MoneyFormats.Before:
                        stringCurrency = RegionalSettings.SelectedLanguage.Settings.MoneySymbol + stringIntegral + DecimalSymbol + stringFooter;
                        break;
                    case MoneyFormats.After:
                        stringCurrency = stringIntegral + DecimalSymbol + stringFooter + RegionalSettings.SelectedLanguage.Settings.MoneySymbol;
                        break;
                    // In this format the money symbol takes the place of the decimal separator
                    // between the integer and the fraction.
                    case MoneyFormats.Decimal:
                        stringCurrency = stringIntegral + RegionalSettings.SelectedLanguage.Settings.MoneySymbol + stringFooter;
                        break;

                    default:
                        stringCurrency = stringIntegral + DecimalSymbol + stringFooter;
                        break;

                }
            }
            else stringCurrency = stringIntegral + DecimalSymbol + stringFooter;

            if (isNegative)
                stringCurrency = "-" + stringCurrency;

            return stringCurrency;
        }
        #endregion


        #region DigiCash
        /// <summary>
        /// Converte uma string para um DigiCash Comp
        /// </summary>
        /// <param name="s">String a converter</param>
        public static string StrToComp(string s)
        {
            string outstr = "";
            for (int i = 0; i < s.Length; i++)
            {
                // Characters mapped to 0 are dropped, so the result can be shorter than s.
                char c = CharToComp(s[i]);
                if (c != 0) outstr += c;
            }

            return outstr;
        }
        #endregion

        #region Double
        /// <summary>
        /// Converte uma string para um double de acordo com os simbolos regionais da aplicação
        /// </summary>
        /// <param name="s">String a converter</param>
        public static double ToDouble(string s)
        {


            string decstr = "";
            int signal = 1;
            // A null s or an empty DecimalSymbol throws inside the try and gives 0.
            try
            {
                // A minus counts only as the first character; anywhere else it is skipped.
                if (s.Length > 0 && s.Substring(0, 1) == "-") signal = -1;
                int parteInt = 0;
                int parteDec = 0;
                bool isdecimal = false;
                for (int i = 0; i < s.Length; i++)
                {
                    // Only the first character of DecimalSymbol splits integer from fraction.
                    // Every other non-digit, group separators and currency symbols included, is
                    // skipped. After a first decimal symbol, parsing stays in the fraction.
                    if (s[i] == RegionalSettings.SelectedLanguage.Settings.DecimalSymbol[0]) isdecimal = true;
                    else if (s[i] >= '0' && s[i] <= '9')
                    {
                        if (!isdecimal)
                            parteInt = parteInt * 10 + (s[i] - '0');
                        else
                        {
                            parteDec = parteDec * 10 + (s[i] - '0');
                            decstr += s[i];
                        }
                    }
                }

                // decstr counts the fraction digits including leading zeros, which parteDec alone
                // would lose. With ',' as DecimalSymbol, "0,05" gives 5 / 10^2 = 0.05.
                return ((parteDec / Math.Pow(10, decstr.Length)) + parteInt) * signal;
            }
            catch (Exception)
            {
                return 0;
            }
        }


        /// <summary>
        /// Converte uma string para um double de acordo com os simbolos regionais da aplicação
        /// </summary>
        /// <param name="s">String a converter</param>
        public static double ToDouble(char s)
        {


            string decstr = "";
            int signal = 1;
            try
            {

                int parteInt = 0;
                int parteDec = 0;
                bool isdecimal = false;

                // isdecimal is never set here, so the result is the digit's value, or 0 for any
                // other character.
                if (s != RegionalSettings.SelectedLanguage.Settings.DecimalSymbol[0])
                    if (s >= '0' && s <= '9')
                    {
                        if (!isdecimal)
                            parteInt = parteInt * 10 + (s - '0');
                        else
                        {
                            parteDec = parteDec * 10 + (s - '0');
                            decstr += s;
                        }
                    }


                return ((parteDec / Math.Pow(10, decstr.Length)) + parteInt) * signal;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        #endregion

        #region Decimal
        /// <summary>
        /// Converte uma string para um decimal de acordo com os simbolos regionais da aplicação
        /// </summary>
        /// <param name="s">String a converter</param>
        public static decimal ToDecimal(string s)
        {
            string decstr = "";
            int signal = 1;
            try
            {
                if (s.Length > 0 && s.Substring(0, 1) == "-") signal = -1;
                int parteInt = 0;
                int parteDec = 0;
                bool isdecimal = false;
                for (int i = 0; i < s.Length; i++)
                {
                    if (s[i] == RegionalSettings.SelectedLanguage.Settings.DecimalSymbol[0]) isdecimal = true;
                    else if (s[i] >= '0' && s[i] <= '9')
                    {
                        if (!isdecimal)
                            parteInt = parteInt * 10 + (s[i] - '0');
                        else
                        {
                            parteDec = parteDec * 10 + (s[i] - '0');
                            if (parteDec < 0) parteDec = Math.Abs(parteDec);
                            decstr += s[i];
                        }
                    }
                }

                return (((decimal)parteDec / (decimal)(Math.Pow(10, decstr.Length))) + (decimal)parteInt) * signal;
            }
            catch (Exception)
            {
                return new decimal(0);
            }
        }

        #endregion


        /// <summary>
        /// Converte uma string numa entidade ou valor, de acordo com o tipo passado
        /// </summary>
        /// <param name="Value">String a converter</param>
        /// <param name="type">Tipo de destino</param>
        /// <param name="db">Interface bgDB</param>
        public static object Parse(string Value, System.Type type, IDBBase db)
        {
            // Enums and other structs take this branch. Empty text gives a default instance, such
            // as 0 for int.
            if (type.IsSubclassOf(typeof(System.ValueType)))
            {
                // Only InvalidCastException is caught and turned into null. A FormatException from
                // bad text, or an ArgumentException from Enum.Parse, reaches the caller.
                // Convert.ChangeType reads numbers in the current culture.
                try
                {
                    if (type.IsEnum)
                    {
                        // Enum.Parse is case sensitive and accepts names or numeric text.
                        return Enum.Parse(type, Value);
                    }
                    else
                    {
                        return String.IsNullOrEmpty(Value) ?
                            Activator.CreateInstance(type) : System.Convert.ChangeType(Value, type);
                    }
                }
                catch (System.InvalidCastException)
                {
                    return null;
                }
            }
            else
            {
                if (System.Type.GetTypeCode(type) == System.TypeCode.String)
                    return Value;

                // Other reference types are created through db and filled by their own Parse. A
                // type that does not implement IDBEntityBase gives null.
                System.Object r = db.CreateInstance(type);
                IDBEntityBase et = r as IDBEntityBase;
                if (et == null) return null;

                et.Parse(Value);
                return et;
            }
        }


        /// <summary>
        /// Encripta uma password
        /// </summary>
        /// <param name="originalPassword">Password a encriptar</param>
        public static string EncodePasswords(string originalPassword)
        {
            
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // The hash covers the bytes from Encoding.Default. BitConverter formats them as
            // uppercase hex pairs joined by '-', 47 characters for 16 bytes, and any change to
            // either makes stored values stop matching.
            byte[] encodedBytes = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(originalPassword));
            return System.BitConverter.ToString(encodedBytes);

        }

        /// <summary>
        /// Remove o dia da semana em formato longo quando existe
        /// </summary>
        /// <param name="longdatetime">Formato longo de data e hora</param>
        public static string RemoveWeekDay(string longdatetime)
        {
            if (longdatetime.IndexOf(',') == -1) return longdatetime;
            // Returns only the part between the first and second comma, including its leading
            // space.
            return longdatetime.Split(',')[1];
        }



        /// <summary>
        /// Compara se um dia e mes dado correspondem na duas datas indicadas
        /// </summary>
        /// <param name="Data1">Data1</param>
        /// <param name="Data2">Data2</param>
        public static bool Aniversario(DateTime Data1, DateTime Data2)
        {
            // The year is ignored; only month and day are compared.
            return Data1.Month == Data2.Month && Data1.Day == Data2.Day;
        }

        /// <summary>
        /// Efectua o arredondamento a centesimas a partir de um decimal de acordo com as regras  <0 -> 0, >=0<5 -> 0 , >=5 -> 1 
        /// </summary>
        /// <param name="value">Valor</param>
        public static decimal Arredondamento(decimal value)
        {
            return Arredondamento(value, 2);
        }


        /// <summary>
        /// Arredonda um decimal de acordo com as regras  <0 -> 0, >=0<5 -> 0 , >=5 -> 1
        /// </summary>
        /// <param name="value">Valor</param>
        /// <param name="conta">Opcoes de arredondamento 0 as unidades , 1 as decimas , 2 as centesimas , negativo e valor retornado</param>
        public static decimal Arredondamento(decimal value, int conta)
        {


            // A negative conta skips rounding and returns the input as it is.
            if (conta < 0) return value;

            //Numero negativo sinal inverso
            string sinal = "";

            if (value < 0) sinal = "-";

            // The value is read as text in the current culture. The separator is searched as ','
            // first and then '.', so the same culture must apply to the final decimal.Parse.
            string sN = "" + (value);
            int i = sN.LastIndexOf(',');
            if (i == -1) i = sN.LastIndexOf('.');
            // A value with no separator, or no digit beyond the kept places, is returned
            // untouched. So 1.2 at two places stays 1.2 and gains no trailing zero.
            if (!(i > 0 && sN.Length > i + conta + 1)) return value;



            // Rounds half up on the first digit after the kept places, working on the decimal's
            // text. With conta 2, 2.345 reads the 5 and becomes 2.35, while 2.344 stays 2.34.
            // Negatives round away from zero the same way.
            int inc = (int.Parse("" + sN[i + conta + 1]) < 5) ? 0 : 1;

            string frac = "";


            // The carry moves left through the kept digits, and each 9 turns into 0 while the
            // carry goes on. So 1.995 at two places gives frac "00", and the carry reaches the
            // integer part, giving 2.00.
            if (inc > 0)
            {
                for (int j = i + conta; j > i; j--) //Começa a contar e somar
                {
                    int tmp = int.Parse("" + sN[j]) + inc;

                    if (tmp == 10)
                    {
                        frac = "0" + frac;
                    }
                    else
                    {
                        inc = 0;
                        frac = sN.Substring(i + 1, (j - 1) - i) + tmp + frac;
                        break;
                    }

                }
            }
            else frac = sN.Substring(i + 1, conta);

            decimal Int = decimal.Parse(sN.Substring(0, i));
            Int += (value < 0) ? -inc : inc;

            // The sign is written separately because decimal.Parse("-0") gives 0 and would drop
            // it, so -0.345 at two places still comes out as -0.35. For other negatives, Int
            // already carries a minus and the text starts with "--", which the Replace below
            // collapses. For example, -1.995 gives "--2.00", then "-2.00".
            sN = sinal + Int + sN.Substring(i, 1) + frac;

            //Pode processar sinais duplicados
            sN = sN.Replace("--", "-");

            return decimal.Parse(sN);

        }

        /// <summary>
        /// Testa se um numero de NIF e valido
        /// </summary>
        /// <param name="nif">NIF</param>
        public static bool TestaNIF(string nif)
        {
            if (string.IsNullOrEmpty(nif) || nif.Length != 9) return false;

            // Only 1, 2, 3, 5, 6 and 9 are accepted as the first digit.
            if (!IsValidPrimeiro(nif.Substring(0, 1))) return false;

            // The first eight digits are weighted from 9 down to 2, and the ninth is the check
            // digit. For 123456789 the sum is 156, and 156 % 11 = 2. Then 11 - 2 = 9, which
            // matches the last digit.
            int NIF_tot = ToInt(nif.Substring(0, 1)) * 9;

            for (int cont = 1; cont < 8; cont++)
            {
                // Non-digit characters count as 0 through ToInt rather than failing.
                NIF_tot += ToInt(nif.Substring(cont, 1)) * (10 - (cont + 1));
            }

            int m = 11 - (NIF_tot % 11);

            // Remainders 0 and 1 give 11 and 10, and both map to check digit 0.
            if (m >= 10) m = 0;

            return (m == ToInt(nif.Substring(8, 1)));

        }

        /// <summary>
        /// Verifica se um caractere e correto para a inicio do numero de contribuinte
        /// </summary>
        /// <param name="primeiro">Caractere</param>
        private static bool IsValidPrimeiro(string primeiro)
        {
            switch (primeiro)
            {
                case "1": 
                case "2":
                case "3":  
                case "5": 
                case "6": 
                case "9": return true;
                default : return false;
            }
        }

        /// <summary>
        /// Obtem um numero que representa um dia da semana, de acordo com o numero da semana do calendario americano
        /// </summary>
        /// <param name="d">Numero do dia da semana do calendario americano (0 - Sunday)</param>
        public static int DiaSemana(DayOfWeek d)
        {
            // This is a Monday-based index, Monday 0 to Sunday 6, unlike DayOfWeek, where Sunday
            // is 0.
            switch (d)
            {
                case DayOfWeek.Sunday: return 6;
                case DayOfWeek.Monday: return 0;
                case DayOfWeek.Tuesday: return 1;
                case DayOfWeek.Wednesday: return 2;
                case DayOfWeek.Thursday: return 3;
                case DayOfWeek.Friday: return 4;
                case DayOfWeek.Saturday: return 5;
                default: return 0;
            }
        }

        /// <summary>
        /// Obtem uma password a partir de uma string Hash
        /// </summary>
        /// <param name="hash">Hash</param>
        public static string GetFromHash(string hash)
        {
            // Takes the characters at positions 0, 10, 20 and 30, so at least 31 characters are
            // needed. Null or shorter input gives "".
            if (string.IsNullOrEmpty(hash) || hash.Length < 31) return "";

            return hash.Substring(0, 1) + hash.Substring(10, 1) + hash.Substring(20, 1) + hash.Substring(30, 1);
        }

        /// <summary>
        /// Converte um valor para a sua notacao Hex
        /// </summary>
        /// <param name="value">Valor</param>
        public static string GetLongAsHex(long value)
        {
            try
            {
                // The hex text is padded to an even length, and its byte pairs are reversed into
                // little-endian order. For example, 0xABC becomes "0ABC" and then "BC0A". Negative
                // values print as 16 two's-complement digits first.
                string v = value.ToString("X");
                int rem = v.Length % 2;
                int ntl = v.Length;
                if (rem != 0) ntl++;
                string t = v.PadLeft(ntl, '0');

                string o = "";

                for (int i = 0; i < t.Length; i += 2)
                    o = t.Substring(i, 2) + o;

                return o;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Each pair of hex digits becomes one character. An invalid pair, or a lone last digit
        /// when msg has odd length, becomes '\0' because the exception is swallowed.
        /// </summary>
        public static string GetHexValAsInt(string msg)
        {



            string res = "";

            for (int i = 0; i < msg.Length; i += 2)
            {
                int value;
                try
                {
                    value = int.Parse(msg.Substring(i, 2), NumberStyles.HexNumber);
                }
                catch
                {
                    value = 0;
                }
                res += Convert.ToChar(value);
            }
            return res;
        }

        /// <summary>
        /// Obtem o tamanho da string encodada ASCII quando contiver caracteres NULL
        /// </summary>
        /// <param name="fpi">Array de bytes</param>
        public static int GetLen(byte[] fpi)
        {
            // Trailing zero bytes are not counted, but zeros in the middle are. An empty or
            // all-zero array gives 0.
            for (int i = fpi.Length - 1; i >= 0; i--)
            {
                if (fpi[i] != 0)
                    return i + 1;
            }
            return 0;
        }



        /// <summary>
        /// Obtem uma string com a data e hora atuais no formato yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string GetDiaHora()
        {
            return System.DateTime.Now.Year.ToString() + "-" +
                                    System.DateTime.Now.Month.ToString("00") + "-" +
                                    System.DateTime.Now.Day.ToString("00") + " " +
                                    System.DateTime.Now.Hour.ToString("00") + ":" +
                                    System.DateTime.Now.Minute.ToString("00") + ":" +
                                    System.DateTime.Now.Second.ToString("00");

        }



        /// <summary>
        /// Gets the week number in a year
        /// </summary>
        public static int GetWeek(DateTime date)
        {
            // The week rule and the first day come from the "no" culture, not the current one.
            // Results therefore do not vary with the machine's culture, and they can differ from
            // GetWeekNumber.
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CreateSpecificCulture("no");
            return ci.Calendar.GetWeekOfYear(date, ci.DateTimeFormat.CalendarWeekRule, ci.DateTimeFormat.FirstDayOfWeek);
        }

        /// <summary>
        /// Retorna o ultimo dia do mes
        /// </summary>
        /// <param name="dia">Dia</param>
        public static DateTime GetLastMonthDay(DateTime dia)
        {
            // AddMonths clamps the day, so a 31st still lands in the next month. The first of that
            // month minus one day is the last day, at midnight.
            DateTime d = dia.AddMonths(1);
            return new DateTime(d.Year, d.Month, 1).AddDays(-1);
        }

        /// <summary>
        /// Obtem uma string com a data e hora atuais no formato yyyy-MM-dd HH:mm:ss.fff
        /// </summary>
        public static string GetDiaHoraMilisegundo()
        {
            return System.DateTime.Now.Year.ToString() + "-" +
                                   System.DateTime.Now.Month.ToString("00") + "-" +
                                   System.DateTime.Now.Day.ToString("00") + " " +
                                   System.DateTime.Now.Hour.ToString("00") + ":" +
                                   System.DateTime.Now.Minute.ToString("00") + ":" +
                                   System.DateTime.Now.Second.ToString("00") + "." +
                                   System.DateTime.Now.Millisecond.ToString("000");

        }




        /// <summary>
        /// Codifica um codigo de barras apartir de um codigo e tipo
        /// </summary>
        /// <param name="cb">Codigo</param>
        /// <param name="tipo">Tipo inteiro</param>
        public static string EncodeCB(string cb, int tipo)
        {
            // The code is left-padded to eight characters, and only the first eight are used. Each
            // list entry is the 1-based source position of the next output character.
            cb = cb.PadLeft(8, '0');
            string[] ii = "7,1,4,6,2,8,3,5".Split(',');

            char[] cl = cb.ToCharArray();

            string res = "";
            int cc = 0;
            for (int i = 0; i < ii.Length; i++)
            {
                res += cl[(int.Parse(ii[i]) - 1)].ToString();
                // The checksum adds character codes, not digit values, each weighted by its output
                // position 1 to 8. For "12345678" with tipo 1, the permuted text is "71462835" and
                // the sum is 1892. Adding 9 gives 1901, so the check digit is 1 and the result is
                // "1714628351".
                cc += cl[int.Parse(ii[i]) - 1] * (i + 1);
            }

            // The modulo keeps rr in 0 to 9.
            int rr = (cc + tipo * 9) % 10;
            while (rr > 10) rr /= 10;

            // With a one-digit tipo the result is ten characters long, the length DecodeCB
            // expects.
            return rr.ToString() + res + tipo.ToString();
        }


        /// <summary>
        /// Descodifica um codigo de barras
        /// </summary>
        /// <param name="cb">Codigo de barras</param>
        /// <param name="tipo">Tipo inteiro</param>
        public static string DecodeCB(string cb, int tipo)
        {
            // Expects a check digit, eight permuted characters and one trailing character. Longer
            // input is rejected. The trailing character is skipped, and the tipo argument is used
            // in the check instead.
            if (string.IsNullOrEmpty(cb) || cb.Length > 10) return "";

            string[] ii = "7,1,4,6,2,8,3,5".Split(',');
            // Positions left unfilled by shorter input stay '\0' in the result.
            char[] cl = new char[8];

            int cc = 0;
            for (int i = 1; i < cb.Length - 1; i++)
            {
                cl[(int.Parse(ii[i - 1]) - 1)] = cb[i];
                // The weights i from 1 to 8 match EncodeCB's i + 1. So "1714628351" with tipo 1
                // passes the check and decodes to "123456781".
                cc += cb[i] * i;
            }
            int rr = (cc + tipo * 9) % 10;

            while (rr > 10) rr /= 10;

            // A check digit that does not match returns "".
            if (cb[0].ToString() != rr.ToString())
                return "";


            string res = "";
            for (int i = 0; i < cl.Length; i++)
                res += cl[i].ToString();

            return res + tipo.ToString();
        }


        /// <summary>
        /// Obtem o codigo a partir de um buffer
        /// </summary>
        /// <param name="buffer">Buffer</param>
        public static string GetCBFromBuffer(string buffer)
        {
            if (string.IsNullOrEmpty(buffer)) return "";
            if (buffer.ToUpper().IndexOf("D") == -1) return buffer;



            // Returns the text between the first and last 'D', ignoring case, so "d1234D" gives
            // "1234". With only one 'D', everything after it is returned.
            int si = (buffer.ToUpper().IndexOf("D"));
            int ei = (buffer.ToUpper().LastIndexOf("D"));

            if (si != -1)
                buffer = buffer.Substring(si + 1);

            // ei - si - 1 is where the last 'D' now sits, since the prefix up to si was already
            // cut off.
            if (ei != -1 && ei > si)
                buffer = buffer.Remove((ei - si) - 1);

            return buffer;
        }


        /// <summary>
        /// Verifica se um elemento esta na lista
        /// </summary>
        /// <param name="list">Lista</param>
        /// <param name="p">ID</param>
        public static bool ExisteID(List<long> list, long p)
        {
            for (int i = 0; i < list.Count; i++)
                if (list[i] == p) return true;

            return false;
        }

        /// <summary>
        /// Converte uma data para uma string
        /// </summary>
        /// <param name="d">Data e hora</param>
        /// <param name="yearshort">Indica se e para utilizar o formato curto do ano</param>
        public static string DateTimeToStr(DateTime d, bool yearshort = false)
        {
            // The short form keeps the last two digits of the year, which matches ToDateTime with
            // yearshort.
            if (yearshort)
                return
                    d.Year.ToString("0000").Substring(2, 2) +
                    d.Month.ToString("00") +
                    d.Day.ToString("00") +
                    d.Hour.ToString("00") +
                    d.Minute.ToString("00") +
                    d.Second.ToString("00");

            return
                d.Year.ToString("0000") +
                d.Month.ToString("00") +
                d.Day.ToString("00") +
                d.Hour.ToString("00") +
                d.Minute.ToString("00") +
                d.Second.ToString("00");
        }

        /// <summary>
        /// Gets string from NIF
        /// </summary>
        /// <param name="p">NIF</param>
        public static string GetFromNIF(string p)
        {
            // This NIF is mapped to a fixed label; any other value is returned unchanged.
            if (p == "999999990") return "Final costumer";
            return p;
        }


        /// <summary>
        /// Remove os acentos dos caracteres
        /// </summary>
        /// <param name="input">Texto</param>
        public static string RemoveCaracteres(string input)
        {
            // FormD splits accented letters into a base letter plus combining marks, and dropping
            // NonSpacingMark removes the accents. Unlike StrToComp, case and unaccented non-ASCII
            // letters are kept.
            string normalized = input.Normalize(System.Text.NormalizationForm.FormD);
            StringBuilder output = new StringBuilder();

            for (int i = 0; i < normalized.Length; i++)
                if (CharUnicodeInfo.GetUnicodeCategory(normalized[i]) != UnicodeCategory.NonSpacingMark)
                    output.Append(normalized[i]);

            return  output.ToString();
           
        }

        /// <summary>
        /// Converte uma string para um DateTime
        /// </summary>
        /// <param name="p">String</param>
        /// <param name="yearshort">Indica se e para utilizar o ano no formato curto</param>
        public static DateTime ToDateTime(string p, bool yearshort = false)
        {
            try
            {
                // Reads the fixed-width text written by DateTimeToStr. Two-digit years map to 2000
                // to 2099.
                if (yearshort)
                    return new DateTime(
                        2000 + int.Parse(p.Substring(0, 2)),
                        int.Parse(p.Substring(2, 2)),
                        int.Parse(p.Substring(4, 2)),
                        int.Parse(p.Substring(6, 2)),
                        int.Parse(p.Substring(8, 2)),
                        int.Parse(p.Substring(10, 2)));

                return new DateTime(
                    int.Parse(p.Substring(0, 4)),
                    int.Parse(p.Substring(4, 2)),
                    int.Parse(p.Substring(6, 2)),
                    int.Parse(p.Substring(8, 2)),
                    int.Parse(p.Substring(10, 2)),
                    int.Parse(p.Substring(12, 2)));

            }
            catch (Exception)
            {
                // Any parse failure returns this fixed fallback instead of throwing, so callers
                // must test for it.
                return new DateTime(1900, 1, 1);
            }
        }

        /// <summary>
        /// Obtem o codigo postal 
        /// </summary>
        /// <param name="p">Codigo postal</param>
        public static string CodigoPostal(string p)
        {
            if (string.IsNullOrEmpty(p)) return "";

            // "1000-001" gives "1000" here and "001" from CodigoPostalExtensao.
            string[] sp = p.Split('-');

            return sp.Length > 0 ? sp[0] : "";

        }

        /// <summary>
        /// Obtem a extensao do codigo postal
        /// </summary>
        /// <param name="p">Codigo postal</param>
        public static string CodigoPostalExtensao(string p)
        {
            if (string.IsNullOrEmpty(p)) return "";

            string[] sp = p.Split('-');

            return sp.Length > 1 ? sp[1] : "";
        }

        /// <summary>
        /// Indica se uma data e de determinado (Mon, Tue, Wed, Thu, Fri, Sat ,Sun)
        /// </summary>
        /// <param name="dinicio">Data</param>
        /// <param name="mon">Indica se deve incluir segunda</param>
        /// <param name="tue">Indica se deve incluir terca</param>
        /// <param name="wed">Indica se deve incluir quarta</param>
        /// <param name="thu">Indica se deve incluir quinta</param>
        /// <param name="fri">Indica se deve incluir sexta</param>
        /// <param name="sat">Indica se deve incluir sabado</param>
        /// <param name="sun">Indica se deve incluir domingp</param>
        public static bool IsDiaSemana(DateTime dinicio, bool mon, bool tue, bool wed, bool thu, bool fri, bool sat, bool sun)
        {
            switch (dinicio.DayOfWeek)
            {
                case DayOfWeek.Sunday: return sun;
                case DayOfWeek.Monday: return mon;
                case DayOfWeek.Tuesday: return tue;
                case DayOfWeek.Wednesday: return wed;
                case DayOfWeek.Thursday: return thu;
                case DayOfWeek.Friday: return fri;
                case DayOfWeek.Saturday: return sat;
                default: return false;
            }
        }

        /// <summary>
        /// Gera um texto de acordo com a formatacao definda
        /// </summary>
        /// <param name="name">Nome a passar para texto</param>
        /// <param name="tamanho">Tamanho do texto</param>
        /// <param name="prefixo">prefixo</param>
        public static string TextFormat(string name, int tamanho, char prefixo)
        {
            // The result is always exactly tamanho characters: shorter names are left-padded with
            // prefixo, and longer ones are cut.
            if (name.Length <= tamanho)
                return name.PadLeft(tamanho, prefixo);

            return name.Substring(0, tamanho);
        }

        /// <summary>
        /// Formatos de data
        /// </summary>
        public enum DateFormats
        {
            Short,Long, Initials
        }
    }





    /// <summary>
    /// Extensão do ResourceManager para utilização com os Factories
    /// </summary>
    public class bgResourceManager : System.Resources.ResourceManager
    {
        /// <summary>
        /// The cache is static, so every instance shares it and it is never cleared. Keys combine
        /// base name, culture name and resource name, so different managers do not collide. Null
        /// results are cached as well. It is a plain Dictionary with no locking.
        /// </summary>
        static internal System.Collections.Generic.Dictionary<string, Object> Cache = new System.Collections.Generic.Dictionary<string, object>();

        public bgResourceManager(string name, Assembly ass) : base(name, ass)
        {

        }

        public override object GetObject(string name, CultureInfo ci)
        {
            Object r;
            // A null ci is replaced by CurrentCulture before the key is built, so the key names
            // the culture actually looked up.
            string key = BaseName + "|" + (ci ?? CultureInfo.CurrentCulture) + "|" + name;
            if (!Cache.TryGetValue(key, out r))
            {
                r = base.GetObject(name, ci ?? CultureInfo.CurrentCulture);
                Cache.Add(key, r);
            }

            return r;
        }

        public override object GetObject(string name)
        {

            Object r;
            string key = BaseName + "|" + CultureInfo.CurrentCulture + "|" + name;
            if (!Cache.TryGetValue(key, out r))
            {
                r = base.GetObject(name, CultureInfo.CurrentCulture);
                Cache.Add(key, r);
            }

            return r;

        }
    }
}
