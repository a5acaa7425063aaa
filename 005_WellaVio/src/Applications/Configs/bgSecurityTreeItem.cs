/*
 * Declares two attributes: one for properties that carry a string key, and a parameterless one for
 * methods.
 */
using System;

namespace WellaVio.Applications.Configs
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SecurityDescriptionAttribute : Attribute
    {
        private string _Key;
        public SecurityDescriptionAttribute(string key)
        {
            _Key = key;
        }
        /// <summary>
        /// This overload stores nothing, so Key stays null unless it is set later.
        /// </summary>
        public SecurityDescriptionAttribute(Object key)
        {
        }

        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }
    }


    [AttributeUsage(AttributeTargets.Method)]
    public class SecurityMethodAttribute : Attribute
    {
        public SecurityMethodAttribute()
        {
        }
    }
}
