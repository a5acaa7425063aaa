/*
 * Resource manager for component resources that memoizes each looked-up object in the cache shared
 * with bgResourceManager. The key joins base name, culture and resource name, so a repeated lookup
 * returns the stored object instead of asking the base ComponentResourceManager again.
 */
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

namespace WellaVio
{
    public class bgComponentResourceManager : ComponentResourceManager
    {
        #region Construtores
        public bgComponentResourceManager(System.Type type) : base(type) { }
        #endregion
        /// <summary>
        /// Caches by base name, culture and name, in the cache it shares with bgResourceManager.
        /// </summary>
        public override object GetObject(string name, CultureInfo ci)
        {
            System.Object tem;
            string key = BaseName + "|" + (ci ?? CultureInfo.CurrentUICulture) + "|" + name;
            if (!bgResourceManager.Cache.TryGetValue(key, out tem))
            {
                tem = base.GetObject(name, ci);
                bgResourceManager.Cache.Add(key, tem);
            }
            return tem;
        }
        public override object GetObject(string name)
        {
            System.Object tem;
            // Unlike the culture overload, this one keys and loads with CurrentCulture, not
            // CurrentUICulture, so the two overloads can hold separate entries for the same name.
            string key = BaseName + "|" + CultureInfo.CurrentCulture + "|" + name;
            if (!bgResourceManager.Cache.TryGetValue(key, out tem))
            {
                tem = base.GetObject(name, CultureInfo.CurrentCulture);
                bgResourceManager.Cache.Add(key, tem);
            }
            return tem;
        }
    }
}
