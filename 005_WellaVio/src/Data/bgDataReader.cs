/*
 * Wraps a provider IDataReader and forwards each member to it, so that bgDatabase can hand callers
 * one reader type whichever engine produced the rows. Most typed getters check IsDBNull first and
 * return a default for a database null instead of throwing: false, 0, an empty string, an empty
 * Guid, or 1 January 1800 for dates. GetBoolean by column name returns a nullable value instead.
 * GetBytes by index reads a whole binary field in chunks. GetValue, GetValues, GetData and the
 * indexers pass values through unchanged, DBNull included.
 */
using System;
using System.Data;

namespace WellaVio.Data
{
    /// <summary>
    /// Encapsulates method calls to a native Oracle or SQL IDataReader interface, because some database engines have stored procedure methods
    /// which return other data reader objects.
    /// </summary>
    public class bgDataReader : IbgDataReader, IDataReader
    {
        #region Class variables
        /// <summary>
        /// Every member delegates to this reader, so closing or disposing the wrapper closes or
        /// disposes it.
        /// </summary>
        IDataReader _Reader;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a WellaVio.Data.bgDataReader.
        /// </summary>
        /// <param name="Reader">ISO compliant IDataReader</param>
        public bgDataReader(IDataReader Reader)
        {
            _Reader = Reader;
        }

        #endregion
      #region Wrapper methods
        /// <summary>
        /// Closes a WellaVio.Data.bgDataReader.
        /// </summary>
        public void Close() { _Reader.Close(); }
        
        public int Depth
        { get { return _Reader.Depth; } }
        
        public DataTable GetSchemaTable()
        { return _Reader.GetSchemaTable(); }
        
        public bool IsClosed
        { get { return _Reader.IsClosed; } }
        
        public bool NextResult()
        { return _Reader.NextResult(); }
        
        public bool Read() { return _Reader.Read(); }
        
        public int RecordsAffected
        { get { return _Reader.RecordsAffected; } }

        public void Dispose()
        { _Reader.Dispose(); }
        public int FieldCount
        { get { return _Reader.FieldCount; } }

        /// <summary>
        /// A database null and a stored false both come back as false here. Use the name overload
        /// when the two must be told apart.
        /// </summary>
        public bool GetBoolean(int i) { return (IsDBNull(i)) ? false : _Reader.GetBoolean(i); }

        /// <summary>
        /// Resolves the ordinal once and yields null for a database null, so the result has three
        /// states: true, false or null.
        /// </summary>
        public bool? GetBoolean(string name)
        {
            int i = _Reader.GetOrdinal(name);
            if (IsDBNull(i))
                return null;
            return _Reader.GetBoolean(i);
        }



        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) { return _Reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length); }
        /// <summary>
        /// Returns null for a database null. Otherwise it copies the full value into an array sized
        /// exactly to the bytes read.
        /// </summary>
        public byte[] GetBytes(int i)
        {
            if (_Reader.IsDBNull(i))
                return null;
            int bufferSize = 10000;
            int StartIndex = 0;
            int ReadCount = -1;
            int FullSize = 0;
            byte[] buffer = new byte[bufferSize];
            // ReadCount starts at -1 to force the first read. A full chunk of 10000 bytes means
            // more may follow, and a short chunk ends the loop.
            while (ReadCount == -1 || ReadCount == bufferSize)
            {
                // StartIndex is both the field offset and the buffer offset, because the buffer
                // keeps every byte read so far. For a 13000-byte field, the first read fills bytes
                // 0 to 9999 and the buffer grows to 20000. The second read then copies 3000 bytes
                // to offset 10000, giving a FullSize of 13000.
                ReadCount = (int)_Reader.GetBytes(i, StartIndex, buffer, StartIndex, bufferSize);
                FullSize += ReadCount;
                if (ReadCount == bufferSize)
                {
                    var tmp = new byte[buffer.Length + bufferSize];
                    buffer.CopyTo(tmp, 0);
                    buffer = tmp;
                    StartIndex += ReadCount;
                }
            }
            var ret = new byte[FullSize];
            // Trims the unused tail of the last chunk.
            Array.ConstrainedCopy(buffer, 0, ret, 0, FullSize);
            return ret;
        }



        public DateTime GetDateTime(int i) {
            // A database null becomes 1 January 1800, so callers must compare against that date to
            // detect a missing value.
            return (IsDBNull(i)) ? new DateTime(1800, 1, 1) : _Reader.GetDateTime(i); }
        public decimal GetDecimal(int i) { return (IsDBNull(i)) ? 0 : _Reader.GetDecimal(i); }
        public double GetDouble(int i) { return (IsDBNull(i)) ? 0 : _Reader.GetDouble(i); }
        public float GetFloat(int i) { return (IsDBNull(i)) ? 0 : _Reader.GetFloat(i); }
        public int GetInt32(int i) { return (IsDBNull(i)) ? 0 : _Reader.GetInt32(i); }
        public long GetInt64(int i) { return (IsDBNull(i)) ? 0 : _Reader.GetInt64(i); }
        public string GetString(int i) { return (IsDBNull(i)) ? "" : _Reader.GetString(i); }
        public bool IsDBNull(int i) { return _Reader.IsDBNull(i); }
        public byte GetByte(int i) { return (IsDBNull(i)) ? (byte)0 : _Reader.GetByte(i); }


        public char GetChar(int i) { return (IsDBNull(i)) ? (char)0 : _Reader.GetChar(i); }
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) { return _Reader.GetChars(i, fieldoffset, buffer, bufferoffset, length); }
        public IDataReader GetData(int i) { return _Reader.GetData(i); }
        public string GetDataTypeName(int i) { return _Reader.GetDataTypeName(i); }
        public Type GetFieldType(int i) { return _Reader.GetFieldType(i); }
        public Guid GetGuid(int i) { return (IsDBNull(i)) ? new Guid() : _Reader.GetGuid(i); }
        public Int16 GetInt16(int i) { return (IsDBNull(i)) ? (Int16)0 : _Reader.GetInt16(i); }
        public String GetName(int i) { return _Reader.GetName(i); }
        public int GetOrdinal(string name) { return _Reader.GetOrdinal(name); }
        /// <summary>
        /// There is no null substitution here: a database null arrives as DBNull.Value.
        /// </summary>
        public object GetValue(int i) { return _Reader.GetValue(i); }
        public int GetValues(object[] values) { return _Reader.GetValues(values); }
 
        public object this[string name]
        {
            get { return _Reader[name]; }
        }
        public object this[int i]
        {
            get { return _Reader[i]; }
        }

        #endregion
    }
}
