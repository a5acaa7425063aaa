/*
 * Wraps any object for a list control, showing one of its properties as text and returning another
 * as the value, both looked up by name through reflection on every read.
 */
using System.Collections.Generic;
using System.Reflection;

namespace WellaVio.Forms.Common
{
    public class ListItem
    {
        private object _item;
        private string _display;
        private string _value;
        public ListItem(object item, string displayProperty, string valueProperty)
        {
            _item = item;
            _display = displayProperty;
            _value = valueProperty;
        }
        public object Item { get { return _item; } }
        public string DisplayProperty { get { return _display; } }
        public string ValueProperty { get { return _value; } }
        public string Display { get { return this.ToString(); } }
        public object Value { get { return GetValue(); } }


        /// <summary>
        /// An empty name returns the whole object; a name with no matching public property gives
        /// null through ?. instead of throwing.
        /// </summary>
        private object GetValue()
        {
            if (_item == null)
                return null;
            else if (_value.Length == 0)
                return _item;
            else
                return _item.GetType().GetProperty(_value)?.GetValue(_item, null);
        }

        /// <summary>
        /// A missing property and a null property value both give an empty string, as does a null
        /// item, so the text is never null.
        /// </summary>
        public override string ToString()
        {
            if (_item == null)
                return "";
            else if (_display.Length == 0)
                return _item.ToString();
            else
            {
                PropertyInfo p = _item.GetType().GetProperty(_display);
                if (p == null)
                    return "";
                else
                {
                    object i = p.GetValue(_item, null);
                    return i == null ? "" : i.ToString();
                }
            }
        }

    }
    /// <summary>
    /// Adds nothing to List&lt;object&gt;.
    /// </summary>
    public class ListItems : List<object>
    {

    }
}
