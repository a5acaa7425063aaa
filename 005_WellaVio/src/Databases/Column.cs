/*
 * Marks properties as columns; IsColumn also finds the attribute when it is inherited.
 */
using System;
using System.Reflection;


namespace WellaVio.Databases
{
    public class Column : Attribute
    {
        public static bool IsColumn(PropertyInfo property)
        {
            return property.IsDefined(typeof(Column), true);
        }
    }
}
