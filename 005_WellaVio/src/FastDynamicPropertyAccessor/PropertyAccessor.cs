/*
 * Wraps reflection access to one public property found by name, so callers can read it, write it
 * and get its type through IPropertyAccessor.
 */
using System;
using System.Reflection;

namespace FastDynamicPropertyAccessor
{
    /// <summary>
    /// Reads and writes one named property of a type.
    /// </summary>
    public class PropertyAccessor : IPropertyAccessor
    {
        private readonly PropertyInfo property;

        public PropertyAccessor(Type targetType, string property)
        {
            // A missing name fails here at construction rather than at the first Get or Set, so
            // every built accessor holds a property.
            this.property = targetType.GetProperty(property);
            if (this.property == null)
                throw new PropertyAccessorException(string.Format("Property \"{0}\" does not exist for type {1}.", property, targetType));
        }

        public Type PropertyType
        {
            get { return property.PropertyType; }
        }

        public object Get(object target)
        {
            // Readability is checked on each call, so an accessor on a write-only property can
            // still be built and used for Set alone.
            if (!property.CanRead)
                throw new PropertyAccessorException(string.Format("Property \"{0}\" does not have a get method.", property.Name));
            return property.GetValue(target, null);
        }

        public void Set(object target, object value)
        {
            if (!property.CanWrite)
                throw new PropertyAccessorException(string.Format("Property \"{0}\" does not have a set method.", property.Name));
            property.SetValue(target, value, null);
        }
    }
}
