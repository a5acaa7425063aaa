/*
 * Holds a query result as plain, serializable data. DataField records a column's name, position
 * and type, and DataList keeps each row as an object[] in the list itself. The IDataReader
 * constructor reads all columns and rows, closes the reader, then copies the field list into the
 * Fields array.
 */
namespace WellaVio.Data.RemotingData;
using System.Data;
using System.Collections.Generic;

[System.Serializable]
public class DataField {
	private string _Name;
	private int _Order;
	private System.Type _Type;

	public DataField() {
	}

	public DataField(string Name, int Order, System.Type Type) {
		_Name = Name;
		_Order = Order;
		_Type = Type;
	}

	public string Name {
		get { return _Name; }
	}

	public int Order {
		get { return _Order; }
	}

	public System.Type Type {
		get { return _Type; }
	}
}

[System.Serializable]
public class DataList : List<object[]> {
	[System.NonSerialized]
	private List<DataField> _Fields;
	[System.NonSerialized]
	private List<object[]> _Values;
	/// <summary>
	/// Only the array forms are serialized, since both List fields are NonSerialized, so Fields is
	/// what survives a round trip.
	/// </summary>
	private DataField[] _FieldsArray;
	private object[][] _ValuesArray;

	public DataList() {
		_Fields = new List<DataField>();
		_Values = new List<object[]>();
	}

	public DataList(IDataReader reader) : this() {
		Load(reader);
		_FieldsArray = _Fields.ToArray();
		_ValuesArray = _Values.ToArray();
	}

	/// <summary>
	/// Each row is a new object[FieldCount] filled by GetValues and added to this list through Add.
	/// </summary>
	public void Load(IDataReader reader) {
		for (int i = 0; i < reader.FieldCount; i++) _Fields.Add(new DataField(reader.GetName(i), i, reader.GetFieldType(i)));
		while (reader.Read()) {
			object[] row = new object[reader.FieldCount];
			reader.GetValues(row);
			Add(row);
		}
		reader.Close();
	}

	public DataField[] Fields {
		get { return _FieldsArray; }
		set { _FieldsArray = value; }
	}

	public object[][] Values {
		get { return _ValuesArray; }
		set { _ValuesArray = value; }
	}
}
