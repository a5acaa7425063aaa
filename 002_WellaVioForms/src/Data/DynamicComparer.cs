using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace WellaVio.Forms.Data
{
    /// <summary>
    /// Compares items by a property named in a sort string "Property ASC" or "Property DESC"
    /// (ASC when no direction is given). Values compare with Comparer.Default; null sorts first.
    /// </summary>
    public class DynamicComparer<T> : IComparer<T>
    {
        private readonly PropertyInfo _property;
        private readonly bool _descending;

        public DynamicComparer(string sortExpression, Type itemType)
        {
            string[] parts = sortExpression.Trim().Split(' ');
            _descending = parts.Length > 1 && parts[parts.Length - 1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
            _property = (itemType ?? typeof(T)).GetProperty(parts[0]);
        }

        public int Compare(T x, T y)
        {
            int r = Comparer.Default.Compare(_property.GetValue(x, null), _property.GetValue(y, null));
            return _descending ? -r : r;
        }
    }
}
