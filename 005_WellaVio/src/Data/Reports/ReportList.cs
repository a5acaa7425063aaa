/*
 * Reads every remaining row of a reader into ReportLine objects, closes the reader, and exposes
 * them read-only; GetAsLista returns a changeable copy.
 */
namespace WellaVio.Data.Reports;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;

public class ReportList : ReadOnlyCollection<ReportLine> {
	public ReportList(IDataReader reader) : base(new List<ReportLine>()) {
		while (reader.Read()) Items.Add(new ReportLine(reader));
		reader.Close();
	}

	public List<ReportLine> GetAsLista() {
		List<ReportLine> list = new List<ReportLine>();
		list.AddRange(this);
		return list;
	}
}
