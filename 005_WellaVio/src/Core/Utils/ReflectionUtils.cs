/*
 * Reads, writes and describes public instance properties by name through reflection, and finds or
 * builds generic collection types. Every property lookup goes through GetLowestProperty, which
 * searches from the given type up its base chain, so the most derived declaration is used.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Core.Utils
{
    /// <summary>
    /// Summary description for ReflectionUtils.
    /// </summary>
    public static class ReflectionUtils
    {

        public const BindingFlags DefaultBindingFlags = BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Public;

        /// <summary>
        /// Does nothing when value is null or the property cannot be written. A string property
        /// receives value.ToString(), so 5 is stored as "5"; other property types get value as it
        /// is.
        /// </summary>
        public static void SetPropertyValue(Object obj, string propertyName, Object value)
        {
            var propertytoSet = GetLowestProperty(obj.GetType(), propertyName);
            if (value !=null && propertytoSet.PropertyType == typeof(string) && propertytoSet.CanWrite)
            {
                propertytoSet.SetValue(obj, value.ToString(), null);
            }
            else if (value != null && propertytoSet.CanWrite)
            {
                propertytoSet.SetValue(obj, value, null);
            }
        }

        public static PropertyInfo GetProperty(Type type, String propertyName)
        {
            return GetLowestProperty(type, propertyName);
        }

        public static Object GetPropertyValue(Object obj, string propertyName)
        {
            var propertytoGet = GetLowestProperty(obj.GetType(), propertyName);
            return propertytoGet.GetValue(obj, null);
        }

        public static Type GetPropertyType(Object obj, String propertyName)
        {
            var propertytoGet = GetLowestProperty(obj.GetType(), propertyName);
            return propertytoGet.PropertyType;
        }

        /// <summary>
        /// DeclaredOnly checks one level at a time, so a property that a derived class redeclares
        /// with new resolves to the derived one instead of being ambiguous. Returns null when no
        /// type in the chain declares the name.
        /// </summary>
        private static PropertyInfo GetLowestProperty(Type type, string name)
        {
            while (type != null)
            {
                var pi = type.GetProperty(name, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance);
                if (pi != null)
                    return pi;

                type = type.BaseType;
            }
            return null;
        }

        public static Type GetPropertyType(Type parentType, string propertyName)
        {
            PropertyInfo propInfo = GetLowestProperty(parentType, propertyName);
            return propInfo.PropertyType;
        }

        public static TypeCode GetPropertyTypeCode(Type parentType, string propertyName)
        {
            PropertyInfo propInfo = GetLowestProperty(parentType, propertyName);
            return Type.GetTypeCode(propInfo.PropertyType);
        }

        #region List

        public static Type GetElementType(object _List)
        {
            if (_List == null)
                return null;

            Type type = _List.GetType();
            return GetElementTypeFromType(type);
        }

        /// <summary>
        /// Keeps the last IEnumerable&lt;&gt; that GetInterfaces lists, unlike
        /// TypeUtils.GetElementType, which takes the first; null when there is none.
        /// </summary>
        public static Type GetElementTypeFromType(Type type)
        {
            Type result = default(Type);
            foreach (var intf in type.GetInterfaces())
            {
                if (intf.IsGenericType && intf.GetGenericTypeDefinition().Equals(typeof(IEnumerable<>)))
                    result = intf.GetGenericArguments()[0];
            }
            return result;
        }

        /// <summary>
        /// For example, typeof(List&lt;&gt;) and typeof(int) give a new List&lt;int&gt;; the
        /// constructed type needs a public parameterless constructor.
        /// </summary>
        public static object CreateGeneric(Type type, Type ElementType)
        {
            Type constructed_class = type.MakeGenericType(new Type[] { ElementType });
            return Activator.CreateInstance(constructed_class);
        }

        public static bool GetElementContainsInteface(System.Collections.IEnumerable List, string intefaceName)
        {
            // Compares the simple interface name only, without its namespace.
            return Array.Exists(GetElementType(List).GetInterfaces(), p => p.Name == intefaceName);
        }
        #endregion
    }
}
