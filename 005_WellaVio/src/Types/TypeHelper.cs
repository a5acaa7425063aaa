/*
 * Tells whether a type implements an interface, looked up by the interface's full name.
 */
using System;

namespace WellaVio.Types
{
    public static class TypeHelper
    {
        public static bool ImplementsInterface<T1>(Type type)
        {
            return type.GetInterface(typeof(T1).FullName) != null;
        }
    }
}
