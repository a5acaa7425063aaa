/*
 * Small type helpers: testing for Nullable<T> and for an interface, copying a non-generic sequence
 * into a typed list, finding a sequence's element type and picking a default value for a type.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Core.Utils
{
    /// <summary>
    /// Summary description for TypeUtils.
    /// </summary>
    public static class TypeUtils
    {
        public static bool IsNullable(Type theType)
        {
            if (theType.IsGenericType
                && theType.GetGenericTypeDefinition().Equals(typeof(System.Nullable<>)))
                return true;
            else
                return false;
        }

        public static bool HaveInterface<InterfaceT, TypeT>()
        {
            // GetInterface searches by name, so any interface with the same simple name as
            // InterfaceT matches.
            return typeof(TypeT).GetInterface(typeof(InterfaceT).Name) != null;
        }

        public static List<T> ToList<T>(IEnumerable i)
        {
            List<T> list = new List<T>();
            // Each item is cast to T; an item of another type throws InvalidCastException.
            foreach (T o in i)
                list.Add(o);
            return list;
        }

        public static Type GetElementType(IEnumerable ie)
        {
            foreach (var intf in ie.GetType().GetInterfaces())
            {
                if (intf.IsGenericType && intf.GetGenericTypeDefinition().Equals(typeof(IEnumerable<>)))
                    return intf.GetGenericArguments()[0];
            }
            return default(Type);
        }

        public static object GetDefault(Type type)
        {
            // Strings default to an empty string rather than null; value types get their zeroed
            // instance, such as 0 for int.
            if (type == typeof(String))
                return "";
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            return null;
        }
    }

}
