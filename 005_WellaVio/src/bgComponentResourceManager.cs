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
        /// Caches by name only, so the culture of the first lookup is served to every later culture
        /// and to every type sharing the cache.
        /// </summary>
        public override object GetObject(string name, CultureInfo ci)
        {
            System.Object tem;
            if (!bgResourceManager.Cache.TryGetValue(name, out tem))
            {
                tem = base.GetObject(name, ci);
                // Add throws on a duplicate key, so two threads missing the same name at once can
                // fail.
                bgResourceManager.Cache.Add(name, tem);
            }
            return tem;
        }
        public override object GetObject(string name)
        {
            System.Object tem;
            if (!bgResourceManager.Cache.TryGetValue(name, out tem))
            {
                tem = base.GetObject(name, CultureInfo.CurrentCulture);
                bgResourceManager.Cache.Add(name, tem);
            }
            return tem;
        }
    }
}
