/*
 * Declares a contract for reading and writing a value on a given target object.
 */
namespace FastDynamicPropertyAccessor {
    public interface IPropertyAccessor {
        object Get(object target);

        void Set(object target, object value);
    }
}
