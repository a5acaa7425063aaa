/*
 * Replays a DataList as an IbgDataReader: Read moves a row index through the rows stored in the
 * list, and the typed getters cast the current row's cell. A null or DBNull cell makes each typed
 * getter return a default value instead of throwing, while GetValues and the indexers return the
 * raw cell. Column names and types come from DataList.Fields.
 */
namespace WellaVio.Data.RemotingData;

using System;
using System.Data;

[System.Serializable]
public class bgRemotingDataReader : IbgDataReader {
	private DataList _data;
	/// <summary>
	/// Starts before the first row, so Read must be called once before any getter.
	/// </summary>
	private int Current = -1;

	public bgRemotingDataReader() {
		_data = new DataList();
	}

	public bgRemotingDataReader(DataList data) {
		_data = data;
	}

	/// <summary>
	/// The rows live in memory, so Close and Dispose have nothing to release.
	/// </summary>
	public void Close() {
	}

	public int Depth {
		get { return 1; }
	}

	public DataTable GetSchemaTable() {
		return null;
	}

	public bool IsClosed {
		get { return true; }
	}

	public bool NextResult() {
		return false;
	}

	/// <summary>
	/// With 3 rows, three calls move Current from -1 to 0, 1 and 2 and return true; the fourth
	/// returns false and leaves Current at 2.
	/// </summary>
	public bool Read() {
		if (Current >= _data.Count - 1) return false;
		Current++;
		return true;
	}

	public int RecordsAffected {
		get { return 0; }
	}

	public void Dispose() {
	}

	/// <summary>
	/// Reads DataList.Fields, which is set by the DataList constructor that takes an IDataReader or
	/// by assigning Fields.
	/// </summary>
	public int FieldCount {
		get { return _data.Fields.Length; }
	}

	public bool GetBoolean(int i) {
		return !IsDBNull(i) && (bool)_data[Current][i];
	}

	public byte GetByte(int i) {
		return IsDBNull(i) ? (byte)0 : (byte)_data[Current][i];
	}

	/// <summary>
	/// Copies length bytes starting at fieldOffset into buffer at bufferoffset: fieldOffset 2,
	/// bufferoffset 0, length 3 copies source[2..4] to buffer[0..2] and returns 3.
	/// </summary>
	public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) {
		if (IsDBNull(i)) return 0L;
		byte[] source = (byte[])_data[Current][i];
		for (long position = fieldOffset; position < fieldOffset + length; position++) buffer[bufferoffset + position - fieldOffset] = source[position];
		return length;
	}

	public byte[] GetBytes(int i) {
		return IsDBNull(i) ? null : (byte[])_data[Current][i];
	}

	public char GetChar(int i) {
		return IsDBNull(i) ? ' ' : (char)_data[Current][i];
	}

	/// <summary>
	/// Same copying as GetBytes, over a cell that must hold a char[].
	/// </summary>
	public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) {
		if (IsDBNull(i)) return 0L;
		char[] source = (char[])_data[Current][i];
		for (long position = fieldoffset; position < fieldoffset + length; position++) buffer[bufferoffset + position - fieldoffset] = source[position];
		return length;
	}

	public IDataReader GetData(int i) {
		return null;
	}

	public string GetDataTypeName(int i) {
		return "";
	}

	public System.DateTime GetDateTime(int i) {
		return IsDBNull(i) ? new DateTime(1800, 1, 1) : (DateTime)_data[Current][i];
	}

	public decimal GetDecimal(int i) {
		return IsDBNull(i) ? decimal.Zero : (decimal)_data[Current][i];
	}

	public double GetDouble(int i) {
		return IsDBNull(i) ? 0d : (double)_data[Current][i];
	}

	public System.Type GetFieldType(int i) {
		return _data.Fields[i].Type;
	}

	public float GetFloat(int i) {
		return IsDBNull(i) ? 0f : (float)_data[Current][i];
	}

	public System.Guid GetGuid(int i) {
		return IsDBNull(i) ? Guid.Empty : (Guid)_data[Current][i];
	}

	public short GetInt16(int i) {
		return IsDBNull(i) ? (short)0 : (short)_data[Current][i];
	}

	public int GetInt32(int i) {
		return IsDBNull(i) ? 0 : (int)_data[Current][i];
	}

	public long GetInt64(int i) {
		return IsDBNull(i) ? 0L : (long)_data[Current][i];
	}

	public string GetName(int i) {
		return _data.Fields[i].Name;
	}

	/// <summary>
	/// Case-insensitive match, returning the first field with that name, or -1 when none matches.
	/// </summary>
	public int GetOrdinal(string name) {
		for (int i = 0; i < _data.Fields.Length; i++) {
			if (string.Equals(_data.Fields[i].Name, name, StringComparison.OrdinalIgnoreCase)) return i;
		}
		return -1;
	}

	public string GetString(int i) {
		return IsDBNull(i) ? "" : (string)_data[Current][i];
	}

	public object GetValue(int i) {
		return IsDBNull(i) ? null : _data[Current][i];
	}

	/// <summary>
	/// values needs at least FieldCount slots; the return is the field count.
	/// </summary>
	public int GetValues(object[] values) {
		for (int i = 0; i < _data.Fields.Length; i++) {
			// A column that holds DBNull is copied as DBNull, as a database reader does.
			values[i] = _data[Current][i];
		}
		return _data.Fields.Length;
	}

	/// <summary>
	/// A null reference and DBNull.Value both count as null; every typed value getter checks this
	/// first.
	/// </summary>
	public bool IsDBNull(int i) {
		return _data[Current][i] == null || _data[Current][i] == DBNull.Value;
	}

	public object this[string name] {
		get { return _data[Current][GetOrdinal(name)]; }
	}

	public object this[int i] {
		get { return _data[Current][i]; }
	}

	/// <summary>
	/// A null cell gives false, not null, because GetBoolean(int) already maps it to false.
	/// </summary>
	public bool? GetBoolean(string name) {
		return GetBoolean(GetOrdinal(name));
	}
}
