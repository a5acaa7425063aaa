// Compile stand-in for Oracle.DataAccess (Oracle Data Provider for .NET), which is not served by
// the package registries. The code only casts a provider command to OracleCommand and sets
// BindByName, on its Oracle path; nothing here can reach an Oracle server. A real ODP.NET
// factory would hand out its own OracleCommand.
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    /// <summary>An Oracle command; BindByName binds parameters by name instead of by position.</summary>
    public abstract class OracleCommand : DbCommand
    {
        public bool BindByName { get; set; }
    }
}
