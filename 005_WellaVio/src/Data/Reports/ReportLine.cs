/*
 * Holds one result row as an ordered list of ReportField entries, filled from a reader's current
 * row, copied from a sequence, or added one by one.
 */
namespace WellaVio.Data.Reports;
using System.Collections.Generic;
using System.Data;

public class ReportLine {
	private List<ReportField> _List;

	public ReportLine() {
		_List = new List<ReportField>();
	}

	public ReportLine(IDataReader reader) {
		_List = new List<ReportField>();
		for (int i = 0; i < reader.FieldCount; i++) AddField(reader.GetName(i), i, reader.GetFieldType(i), reader.GetValue(i));
	}

	public ReportLine(IEnumerable<ReportField> list) {
		_List = new List<ReportField>();
		foreach (ReportField field in list) _List.Add(field);
	}

	public void AddField(string Name, int Order, System.Type Type, object Value) {
		_List.Add(new ReportField(Name, Order, Type, Value));
	}

	/// <summary>
	/// MemberwiseClone copies only the reference to _List, so the clone and the original share the
	/// same fields.
	/// </summary>
	public ReportLine Clone() {
		return (ReportLine)MemberwiseClone();
	}

	public void AddReportLine(ReportLine rl) {
		for (int i = 0; i < rl.Count; i++) _List.Add(rl[i]);
	}

	public ReportField this[int Index] {
		get { return _List[Index]; }
	}

	public long Count {
		get { return _List.Count; }
	}

	/// <summary>
	/// Exact, case-sensitive match, returning -1 when no field has that name.
	/// </summary>
	public int indexOfNome(string nome) {
		for (int i = 0; i < Count; i++) {
			if (this[i].Name == nome) return i;
		}
		return -1;
	}
}
