/*
 * Lists the public instance properties of a list's items that suit plain columns.
 * GetPropertiesFromListItem finds the item type. GetNonObjectParams keeps only the simple-typed
 * properties, and GetCleanParams then drops properties whose names match set patterns. The array
 * that survives both filters is the result.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Collections;

namespace WellaVio.Forms.GridCilumns
{
    public class ListProperties
    {
        /// <summary>
        /// Finds the element type from the list's IList&lt;T&gt; interface; when that yields no
        /// public properties or cannot be resolved, the first item's runtime type is used instead.
        /// </summary>
        public static PropertyInfo[] GetPropertiesFromListItem(IList list)
        {
            // Starting from the first item's type lets non-generic lists still yield properties,
            // while an empty list or a null first item gives none.
            PropertyInfo[] props = list.Count > 0 && list[0] != null ? list[0].GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public) : new PropertyInfo[0];
            Type[] interfaces = list.GetType().GetInterfaces();
            foreach (Type listInterface in interfaces)
            {
                if (listInterface.Name == "IList`1")
                {
                    // For a closed IList<T>, the FullName wraps the element's assembly-qualified
                    // name in [[ ]], e.g. IList`1[[System.String, mscorlib, ...]], so the text
                    // between the brackets can go to Type.GetType.
                    int idx0 = listInterface.FullName.IndexOf("[[") + 2;
                    int idx1 = listInterface.FullName.IndexOf("]]");
                    Type itemType = Type.GetType(listInterface.FullName.Substring(idx0, idx1 - idx0));
                    if (itemType != null)
                        props = itemType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                    // Only the first IList`1 interface is used, and when its element type has no
                    // public properties, the first item's type is tried instead.
                    if (props.Length == 0 && list.Count > 0)
                    {
                        props = list[0].GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
                        break;
                    }
                    break;
                }
            }
            return GetCleanParams(GetNonObjectParams(props));
        }

        static PropertyInfo[] GetNonObjectParams(PropertyInfo[] pInfos)
        {
            List<PropertyInfo> ls = new List<PropertyInfo>();
            // Keeps properties typed string, bool, decimal, float, int, long or an enum, so
            // nullable, DateTime and other types are dropped.
            foreach (PropertyInfo p in pInfos)
                if (!(p.PropertyType is IList) && TypeIsValueType(p.PropertyType))
                    ls.Add(p);
            return ls.ToArray();
        }

        static PropertyInfo[] GetCleanParams(PropertyInfo[] pInfos)
        {
            List<PropertyInfo> ls = new List<PropertyInfo>();
            // The name tests mix case rules: asstr, asint, deleted and NOERROR ignore case, while
            // ID, ref, PC and USR must match exactly, so CustomerID and refCode are dropped but
            // CustomerId and Reference stay.
            foreach (PropertyInfo p in pInfos)
                if (!p.Name.ToLower().EndsWith("asstr") &&
                                    !p.Name.ToLower().EndsWith("asint") &&
                    !p.Name.EndsWith("ID") &&
                    p.PropertyType != typeof(WellaVio.Data.Deleteds) &&
                    p.Name.ToLower() != "deleted" &&
                    !p.Name.StartsWith("ref") &&
                    p.Name != "PC" &&
                    p.Name != "USR"
                    && !p.Name.ToUpper().EndsWith("NOERROR")
                    )
                    ls.Add(p);
            return ls.ToArray();
        }


        static bool TypeIsValueType(Type type) =>
            type != null && (type == typeof(String) ? true : type == typeof(bool) ? true : type == typeof(decimal) ? true : type == typeof(float) ? true : type == typeof(int) ? true : type == typeof(long) ? true : type == typeof(float) ? true : type.IsEnum ? true : false)
            ;
    }
}
