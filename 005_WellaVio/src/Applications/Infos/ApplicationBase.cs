/*
 * Plain settable record of an application's id, name, numeric type and version. Id and type start
 * at 0, and name and version start as empty strings, so reads never return null before a setter
 * runs.
 */
using System;

namespace WellaVio.Applications.Infos
{
    public class ApplicationBase : IApplicationBase, IParamValue
    {
        private long _ID = 0;
        private string _name = "";
        private int _type = 0;
        private string _version = "";

        #region Properties

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        #endregion
    }
}
