/*
 * Turns enum types, or lists of enum values, into lists of name and integer pairs. Each
 * GetEnumList overload runs a loop that builds one EnumData per value and labels it with a
 * formatter. The default formatter splits the member name on underscores, capitalises the first
 * letter of each piece and joins the pieces with spaces. A value of -1000 is moved to the front of
 * the list, and every other value keeps the order it arrived in.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace WellaVio.Types.Enums
{
    public class EnumData:IEnumItem
    {
        private string _name;
        private int _value;
        public EnumData(string name, int value)
        {
            this._name = name;
            this._value = value;
        }
        public string Name
        {
            get { return _name; }
        }
        public int Value
        {
            get { return _value; }
        }
        public void SetName(string nome)
        {
            this._name = nome;
        }


        public static List<IEnumItem> GetEnumList<T>()
        {
            return GetEnumList(typeof(T), FormatEnumItem);
        }
        public static List<IEnumItem> GetEnumList(Type type)
        {
            return GetEnumList(type, FormatEnumItem);
        }

        public static List<IEnumItem> GetEnumList<T>(Func<T, string> Formatter)
        {
            // Wraps the typed formatter in a delegate that takes object, so the shared overload
            // can pass it the boxed values from Enum.GetValues.
            return GetEnumList(typeof(T), delegate(object p) { return Formatter((T)p); });
        }
        public static List<IEnumItem> GetEnumList(Type T, Func<object, string> Formatter)
        {

            Array values = Enum.GetValues(T);
            List<IEnumItem> list = new List<IEnumItem>();
            for (int i = 0; i < values.Length; i++)
            {
                object value = values.GetValue(i);
                // The (int) cast unboxes the enum value, so an enum whose underlying type is not
                // int throws InvalidCastException here.
                EnumData item = new EnumData(Formatter(value), (int)value);

                // Values equal to -1000 are inserted at index 0 so they lead the list. If there
                // are two such values, the later one ends up first.
                if ((int)value == (-1000))
                    list.Insert(0, item);
                else
                    list.Add(item);
                        
            }
            return list;
        }
       
        /// <summary>
        /// Example: "data_inicio" splits into "data" and "inicio" and becomes "Data Inicio". A
        /// doubled underscore leaves an empty piece that still gets a separating space, so "a__b"
        /// becomes "A  B".
        /// </summary>
        internal static string FormatEnumItem(object enumItem)
        {
            string item = enumItem.ToString();
            string text = "";
            string[] Itens = item.Split('_');
            //Maiuscula apenas na primeira letra das palavras
            for (int i = 0; i < Itens.Length; i++)
            {
                if (Itens[i].Length > 0)
                    Itens[i] = Itens[i].Substring(0, 1).ToUpper() + Itens[i].Substring(1);
                if (i > 0)
                    text += " "; //Espaço se não for o primeiro item
                text += Itens[i];
            }
            return text;
        }

        /// <summary>
        /// Runs the same loop over values the caller supplies. The double cast through object needs
        /// each T to be a boxed int or an int-based enum. The result is a List of IEnumItem
        /// returned as object.
        /// </summary>
        public static object GetEnumList<T>(IList<T> values, Func<T, string> Formatter)
        {
            List<IEnumItem> list = new List<IEnumItem>();
            for (int i = 0; i < values.Count; i++)
            {
                T value = values[i];
                EnumData item = new EnumData(Formatter(value), (int)(object)value);

                if ((int)(object)value == (-1000))
                    list.Insert(0, item);
                else
                    list.Add(item);
            }
            return list;
        }
    }
}
