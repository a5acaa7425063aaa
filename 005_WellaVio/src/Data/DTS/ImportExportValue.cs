/*
 * Describes one named field with a target type and converts between text and that type:
 * ValueFromString uses Convert.ChangeType, and ValueToString gives an empty string for null.
 */
namespace WellaVio.Data.DTS;

public class ImportExportValue {
	private System.Type _ValueType;
	private string _Name;

	public ImportExportValue(string Name, System.Type type) {
		_Name = Name;
		_ValueType = type;
	}

	public System.Type ValueType {
		get { return _ValueType; }
		set { _ValueType = value; }
	}

	public string Name {
		get { return _Name; }
		set { _Name = value; }
	}

	public object ValueFromString(string ValueAsString) {
		return System.Convert.ChangeType(ValueAsString, ValueType);
	}

	public string ValueToString(object Value) {
		return Value == null ? "" : Value.ToString();
	}
}
