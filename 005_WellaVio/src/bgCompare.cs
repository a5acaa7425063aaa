using System;

namespace WellaVio
{
    /// <summary>
    /// Classe utilizada para comparação de objetos.
    /// </summary>
    public class bgCompare
    {
        /// <summary>
        /// Converte um caractere para minusculo e sem acento
        /// </summary>
        /// <param name="c">Caractere a ser convertido</param>
        /// <returns></returns>
        public static char CharToComp(char c)
        {
            // Upper case ASCII becomes lower case by adding 32, e.g. 'A' (65) becomes 'a' (97).
            if (c >= 'A' && c <= 'Z')
                return (char)(c + 32);
            // Other printable ASCII, including space, digits and punctuation, is kept unchanged.
            if (c >= ' ' && c <= '~')
                return c;
            switch (c)
            {
                case 'À':
                case 'Á':
                case 'Â':
                case 'Ã':
                case 'Ä':
                case 'à':
                case 'á':
                case 'â':
                case 'ã':
                case 'ä':
                    return 'a';
                case 'Ç':
                case 'ç':
                    return 'c';
                case 'È':
                case 'É':
                case 'Ê':
                case 'Ë':
                case 'è':
                case 'é':
                case 'ê':
                case 'ë':
                    return 'e';
                case 'Ì':
                case 'Í':
                case 'Î':
                case 'Ï':
                case 'ì':
                case 'í':
                case 'î':
                case 'ï':
                    return 'i';
                case 'Ñ':
                case 'ñ':
                    return 'n';
                case 'Ò':
                case 'Ó':
                case 'Ô':
                case 'Õ':
                case 'Ö':
                case 'ò':
                case 'ó':
                case 'ô':
                case 'õ':
                case 'ö':
                    return 'o';
                case 'Ù':
                case 'Ú':
                case 'Û':
                case 'Ü':
                case 'ù':
                case 'ú':
                case 'û':
                case 'ü':
                    return 'u';
                default:
                    // Any other character returns '\0', meaning it is dropped from comparisons.
                    return '\0';
            }
        }

        /// <summary>
        /// Compara 2 datas
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns>-1 se d1 maior, 0 se iguais, 1 se d2 maior</returns>
        public static int Dates(DateTime d1, DateTime d2)
        {
            // Only year, month and day are compared; the time of day is ignored. The sign is
            // reversed from usual: -1 means d1 is later.
            if (d1.Year > d2.Year)
                return -1;      //d1 Maior
            if (d1.Year < d2.Year)
                return 1;       //d2 Maior
            if (d1.Month > d2.Month)
                return -1;      //d1 maior
            if (d1.Month < d2.Month)
                return 1;       //d2 Maior
            if (d1.Day > d2.Day)
                return -1;       //d1 maior
            if (d1.Day < d2.Day)
                return 1;       //d2 maior
            return 0;
        }
        /// <summary>
        /// Efetua a comparação 2 strings comparando apenas letras minusculas o não acentuadas
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns>1, se a é maior que b; 0, se a é igual a b; -1, se a é menor que b </returns>
        public static int String(string a, string b)
        {
            // Both strings are normalized first, so "Ação" and "acao" compare as equal.
            a = StrToComp(a);
            b = StrToComp(b);

            // -2 is the "not decided yet" marker; the loop runs until one of 0, 1 or -1 is set.
            int ret = -2;


            int i = 0, j = 0;

            while (ret == -2)
            {
                //Checa se i é menor que a
                if (i == a.Length)              //i>=a.len
                {
                    //checa se j é igual
                    if (j == b.Length)          //j==b.len
                        ret = 0;            //i==a.len && j==b.len => a==b
                    else
                        ret = -1;          //a<b
                    continue;
                }

                //Checa j é menor que b
                if (j == b.Length)             //a>b
                {
                    ret = 1;
                    continue;
                }
                char caractA = CharToComp(a[i]);

                //Caso não seja um caractere de comparação
                if (caractA == 0)
                {
                    i++;
                    continue;
                }
                char caractB = CharToComp(b[j]);
                //Caso não seja um caractere de comparação
                if (caractB == 0)
                {
                    j++;
                    continue;
                }
                // Caso os carcteres comparados sejam iguais andar mais proximo do final das strings.
                if (caractA == caractB)
                {
                    i++;
                    j++;
                    continue;
                }
                // Compares the mapped character codes, so the order is by code point, not culture.
                ret = caractA >= caractB ? 1 : -1;
            }
            return ret;
        }
        /// <summary>
        /// Converte uma string para um filtro de comparação (Converte mauisculos para minusculos e retira os taches)
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string StrToComp(string s)
        {
            // Characters mapped to '\0' are left out, so the result can be shorter than s.
            string aux = "";
            for (int i = 0; i < s.Length; i++)
            {
                char c = CharToComp(s[i]);
                // Caso o caractere nao seja de comparação não adicionar a palavra de comparação.
                if (c != 0)                     //c!=NULL
                    aux += c;
            }
            return aux;
        }

        /// <summary>
        /// Compara horas
        /// </summary>
        /// <param name="t1">Hora 1</param>
        /// <param name="t2">Hora 2</param>
        /// <returns>1 se t1 for menor, 0 se for igual, -1 se t1 for maior</returns>
        public static int TimeHMS(DateTime t1, DateTime t2)
        {
            // Seconds are the finest unit checked; the date part and milliseconds are ignored. 1
            // means t1 is earlier.
            if (t1.Hour < t2.Hour)
                return 1;
            if (t1.Hour > t2.Hour)
                return -1;
            if (t1.Minute < t2.Minute)
                return 1;
            if (t1.Minute > t2.Minute)
                return -1;
            if (t1.Second < t2.Second)
                return 1;
            if (t1.Second > t2.Second)
                return -1;
            return 0;
        }
        public static bool TimeIsGratherThan(DateTime time, DateTime referenceTime)
        {
            if (time.Hour > referenceTime.Hour)
                return true;
            if (time.Hour < referenceTime.Hour)
                return false;
            if (time.Minute > referenceTime.Minute)
                return true;
            if (time.Minute < referenceTime.Minute)
                return false;
            if (time.Second > referenceTime.Second)
                return true;
            if (time.Second < referenceTime.Second)
                return false;
            if (time.Millisecond > referenceTime.Millisecond)
                return true;
            if (time.Millisecond < referenceTime.Millisecond)
                return false;
            // Equal times to the millisecond also return true, so this is really "greater than or
            // equal".
            return true;
        }
        public static int DiferencaTimeM(DateTime t1, DateTime t2)
        {
            // Minutes between two times of day, ignoring date and seconds: 10:30 minus 09:45 gives
            // 630 - 585 = 45; the result is negative when t1 is earlier.
            return t1.Hour * 60 + t1.Minute - (t2.Hour * 60 + t2.Minute);
        }
        /// <summary>
        /// Compara horas
        /// </summary>
        /// <param name="t1">Hora 1</param>
        /// <param name="t2">Hora 2</param>
        /// <returns>1 se t1 for menor, 0 se for igual, -1 se t1 for maior</returns>
        public static int TimeHM(DateTime t1, DateTime t2)
        {
            if (t1.Hour < t2.Hour)
                return 1;
            if (t1.Hour > t2.Hour)
                return -1;
            if (t1.Minute < t2.Minute)
                return 1;
            if (t1.Minute > t2.Minute)
                return -1;
            return 0;
        }

        /// <summary>
        /// Verifica se o horario está em um determinado intervalo
        /// </summary>
        /// <param name="t">Horario a ser verificado</param>
        /// <param name="min">Mínimo do horario</param>
        /// <param name="max">Maximo do horairo</param>
        public static bool TimeHMIn(DateTime t, DateTime min, DateTime max)
        {
            // TimeHM returns -1 when its first argument is later, so this rejects t earlier than
            // min; both bounds are inclusive.
            if (TimeHM(min, t) < 0)
                return false;
            if (TimeHM(max, t) > 0)
                return false;
            return true;
        }
        /// <summary>
        /// Verifica se um inteiro é maior menor ou igual a outro
        /// </summary>
        /// <param name="i1"></param>
        /// <param name="i2"></param>
        /// <returns></returns>
        public static int Int(int i1, int i2)
        {
            if (i1 == i2)
                return 0;
            return i1 < i2 ? -1 : 1;
        }
        /// <summary>
        /// Verifica se um inteiro é maior menor ou igual a outro
        /// </summary>
        /// <param name="i1"></param>
        /// <param name="i2"></param>
        /// <returns></returns>
        public static int Long(long i1, long i2)
        {
            if (i1 == i2)
                return 0;
            return i1 < i2 ? -1 : 1;
        }
        /// <summary>
        /// Compara se uma matriz é identica a outra
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        public static bool Arrays(byte[] d1, byte[] d2)
        {
            // A byte[] always has Rank 1, so the loop runs once and compares length and then every
            // element.
            if (d1 == null || d2 == null || d1.Rank != d2.Rank || d1.Rank < 1)
                return false;
            for (int i = 0; i < d1.Rank; i++)
            {
                if (d1.GetLength(i) != d2.GetLength(i))
                    return false;
                for (int j = 0; j < d1.GetLength(i); j++)
                {
                    if (d1[j] != d2[j])
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Compara se uma matriz é identica outra até um determinado tamanho
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        public static bool Arrays(byte[] d1, byte[] d2, int tamanho)
        {
            // Only the first tamanho bytes are compared, reduced to the array length when shorter;
            // unequal lengths still return false.
            int y = tamanho;
            if (d1.Rank != d2.Rank || d1.Rank < 1)
                return false;
            for (int i = 0; i < d1.Rank; i++)
            {
                if (d1.GetLength(i) != d2.GetLength(i))
                    return false;
                if (d1.GetLength(i) < y)
                    y = d1.GetLength(i);
                for (int j = 0; j < y; j++)
                {
                    if (d1[j] != d2[j])
                        return false;
                }
            }
            return true;
        }

        public static bool IsOnlyDigists(string s)
        {
            // An empty string returns true. char.IsDigit accepts Unicode digits, not only '0' to
            // '9'.
            foreach (var c in s)
            {
                if (!char.IsDigit(c))
                    return false;
            }
            return true;
        }
    }
}
