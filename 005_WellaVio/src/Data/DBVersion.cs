/*
 * A plain data holder for a version record: an ID, a version string that starts empty, and a date
 * that defaults to the moment the object is created.
 */
using System;

namespace WellaVio.Data
{
    public class DBVersion : IDBVersion
    {
        private long _ID;
        public long ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        private string _version = "";
        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }
        /// <summary>
        /// The default is taken per instance at construction, in local time.
        /// </summary>
        private DateTime _date = DateTime.Now;
        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
            }
        }
    }
}
