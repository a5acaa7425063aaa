/*
 * Describes a combo box entry with display text, an attached object and an ID; equality and
 * hashing depend on the ID alone.
 */
using System;

namespace WellaVio.Forms.NewForms
{
    public class ComboBoxIten
    {
        private static ComboBoxIten _EmptyIten;
        private object _Object;
        private long _ID;
        private string _Display = "";

        private ComboBoxIten()
        {
        }

        public string Display
        {
            get { return _Display; }
            private set { _Display = value; }
        }
        public object Object
        {
            get { return _Object; }
            private set { _Object = value; }
        }
        public long ID
        {
            get { return _ID; }
            private set { _ID = value; }
        }
        public override string ToString()
        {
            return Display;
        }
        public static ComboBoxIten EmptyIten
        {
            get
            {
                // A single shared instance whose fields are reset on each read to "<Select>", a
                // null object and ID 0.
                if (_EmptyIten == null) _EmptyIten = new ComboBoxIten();
                _EmptyIten._Display = "<Select>";
                _EmptyIten._Object = null;
                _EmptyIten._ID = 0;
                return _EmptyIten;
            }
        }

        public override bool Equals(object obj)
        {
            // DBNull counts as equal to an entry with ID 0, so a null database value matches the
            // empty entry; other entries compare by ID.
            if (obj == System.DBNull.Value) return ID == 0;
            if (obj is ComboBoxIten) return (obj as ComboBoxIten).ID == ID;
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            // Casting the long ID to int keeps equal IDs on equal hashes, as Equals requires.
            return (int)ID;
        }
    }
}
