/*
 * Collects named, typed ImportExportValue entries for one line, kept in the order AddField is
 * called.
 */
namespace WellaVio.Data.DTS;
using System.Collections.Generic;

public class ImportExportLine {
	private List<ImportExportValue> _Values;

	public ImportExportLine() {
		_Values = new List<ImportExportValue>();
	}

	public void AddField(string Name, System.Type type) {
		_Values.Add(new ImportExportValue(Name, type));
	}
}
