/*
 * Holds one report field's name, order, declared type and value. It renders the value as text
 * according to the declared type, formatting dates with a format that starts as day-month-year.
 */
using System;

namespace WellaVio.Data.Reports
{
    public class ReportField
    {
        string _Name;
        int _Order;
        Type _Type;
        object _Value;

        public ReportField(string Name, int Order, Type Type, object Value)
        {
            _Name = Name;
            _Order = Order;
            _Type = Type;
            _Value = Value;
            _format = "dd-MM-yyyy";
        }

        public string Name
        {
            get
            {
                return _Name;
            }
        }

        public int Order { get { return _Order; } }

        public Type Type { get { return _Type; } }

        public object Value { get { return _Value; } }

        string _format;

        public string Format { get { return _format; } set { _format = value; } }

        public string ValueAsString { get { return getValueAsString(); } }

        private string getValueAsString()
        {
            // Null and DBNull give an empty string. The cast is chosen by the declared Type rather
            // than the value's runtime type, so a value that does not match its Type makes the
            // cast throw. Types not listed here, such as bool, render as empty text.
            if (_Value == null || _Value.GetType().Equals(typeof(DBNull)))
                return "";
            else
             if (Type.Equals(typeof(long)))
                return bgConv.ToStr((long)_Value);
            else if (Type.Equals(typeof(int)))
                return bgConv.ToStr((int)_Value);
            else if (Type.Equals(typeof(short)))
                return bgConv.ToStr((int)(short)_Value);
            else if (Type.Equals(typeof(decimal)))
                return bgConv.ToStr((decimal)_Value);
            else if (Type.Equals(typeof(double)))
                return bgConv.ToStr((double)_Value);
            else if (Type.Equals(typeof(DateTime)))
                return GetDate();
            else return Type.Equals(typeof(System.TimeSpan)) || Type.Equals(typeof(string)) ? _Value.ToString() : "";

        }

        private string GetDate()
        {
            return _Value == null ? "" : CustomFormatter.Format((DateTime)_Value, Format);
        }
    }
}
