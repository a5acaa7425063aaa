using System;
using System.IO;
using WellaVio.Applications;

namespace WellaVio.Data
{
    /// <summary>
    /// Posso ter vários Providers numa DLL mas teoricamente devia ter apenas um o qual provê tabelas de palavras a serem traduzidas.
    /// Não pode ter variáveis iguais senão a Base de Dados pode ficar com valores incorretos.
    /// </summary>
    [Serializable]
    public class DBPropertiesProvider<DB>
        where DB : IDBBase
    {
        /// <summary>
        /// Runs scalar stored procedures on the bgDatabase of the given DB.
        /// </summary>
        private const string DebugFile = "c:\\log";

        private void DebugW(string Message)
        {
            File.AppendAllText(DebugFile, Message + Environment.NewLine);
        }

        protected internal DB _Database;
        protected IbgDatabase db;

        /// <summary>
        /// Usa a mesma base de dados
        /// </summary>
        public virtual DB Database
        {
            get { return _Database; }
        }

        /// <summary>
        /// Called from the constructor, so an override runs before the derived constructor body. A
        /// null database throws when bgDatabase is read.
        /// </summary>
        public virtual void CreateDatabase(DB Database)
        {
            _Database = Database;
            db = _Database.bgDatabase;
        }

        public DBPropertiesProvider(DB database)
        {
            CreateDatabase(database);
        }

        protected internal object GetFromSP(string SPName, params object[] Parameters)
        {
            return db.ExecuteScalar(SPName, Parameters);
        }
    }
}
