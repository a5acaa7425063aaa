/*
 * Exercises the data layer against live MariaDB and PostgreSQL servers. It covers the procedure
 * gateway (bgDatabase) with its retry prompt, transactions and query gate; DBEntityBase entities
 * and lists; the remoting gateway and its detached readers; table-mapped items through CDB and
 * CDBMysql; the PGDatabase mini-ORM; and DataBaseImport. TestDb is the database object most tests
 * build: it reads its connection string by name from App.config and counts retry prompts, and
 * RemoteTestDb swaps in the remoting gateway. The other classes map the same Artigo table in turn
 * through procedures, by field index, by attribute and by import file, and rows get GUID-based
 * names so the tests can share tables.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using IR.Bases.Data;
using WellaVio.ApplicationUpdate;
using WellaVio.Data;
using WellaVio.Data.Access;
using WellaVio.Data.RemotingData;
using WellaVio.DataAcess.Database;
using WellaVio.Databases;
using WellaVio.DTS;
using WellaVio.Net.Frames;
using Xunit;

// Data-layer jobs L7-L14 on MariaDB (standing in for SQL Server, through MySql.Data) and
// PostgreSQL. .ci/databases.sh starts both on 127.0.0.1 and loads tests/sql/*.sql; App.config
// holds the connection strings and the MySql.Data provider registration.
namespace WellaVio.Tests.DataJobs
{
    /// <summary>The application's database object, as an application would write it.</summary>
    public class TestDb : DBBase<TestDb>
    {
        /// <summary>
        /// "WellaVioData" becomes Name, which GetConnectionString also uses as the key into
        /// App.config's connectionStrings.
        /// </summary>
        public TestDb() : base("WellaVioData") { }
        /// <summary>
        /// The value AskForRetry gives back. When it is false, the tests expect a failed call to
        /// reach the caller as an exception.
        /// </summary>
        public bool RetryAnswer;
        /// <summary>
        /// Counts the AskForRetry calls. The retry test expects exactly one per failed call.
        /// </summary>
        public int RetryAsked;

        public override bool AskForRetry() { RetryAsked++; return RetryAnswer; }
        public override bool TestDBConnection()
        {
            // Opens and disposes a connection of its own. The result is true when Open leaves the
            // connection Open; a failure to connect surfaces as an exception from Open.
            using (var c = bgDatabase.CreateConnection()) { c.Open(); return c.State == System.Data.ConnectionState.Open; }
        }
        public override void RaiseRetrySuccess() { }
        public override DateTime GetNow() { return DateTime.Now; }
        /// <summary>
        /// No computer or user ID is given to the data layer by this database object.
        /// </summary>
        public override long GetPC() { return 0; }
        public override long GetUSR() { return 0; }
        protected override DBPropertiesProvider<TestDb> GetPropertiesProvider(DBBase<TestDb> db) { return new DBPropertiesProvider<TestDb>((TestDb)db); }
        protected override DBConnectionStringResponse GetConnectionString()
        {
            // ConfigurationManager returns null for a name that is not in the config file, so a
            // missing entry fails here with a NullReferenceException.
            return new DBConnectionStringResponse(ConfigurationManager.ConnectionStrings[Name].ConnectionString);
        }
    }

    /// <summary>The same database reached through the remoting gateway.</summary>
    public class RemoteTestDb : TestDb
    {
        /// <summary>
        /// Only the gateway changes. The connection string, retry answer and counters come from
        /// TestDb, so the same tests run through MioRemotingDatabase.
        /// </summary>
        protected override IbgDatabase CreateDatabase() { return new MioRemotingDatabase(this); }
    }

    /// <summary>A generated-style entity: generic over the database, procedures Artigo_*.</summary>
    public abstract class Artigo<DB> : DBEntityBase<DB> where DB : IDBBase
    {
        protected Artigo() { }
        protected Artigo(DB db) : base(db) { }
        public override long ID { get; set; }
        public string Nome { get; set; }
        public decimal Preco { get; set; }
        public override Deleteds deleted { get; set; }
        public override string DisplayName { get { return Nome; } }
        public override bool NoError { get { return true; } }
        public override string ErrorMsg() { return ""; }
        public override bool CanUpdate() { return true; }
        public override bool CanDelete() { return true; }

        protected override bool InitFromReader(IbgDataReader dr)
        {
            // The column order ID, Nome, Preco, Deleted matches the result of Artigo_Select. The
            // gateway test reads Nome at 1 and Preco at 2.
            ID = dr.GetInt64(0);
            Nome = dr.GetString(1);
            Preco = dr.GetDecimal(2);
            deleted = (Deleteds)dr.GetInt32(3);
            return true;
        }
        /// <summary>
        /// Unlike SecArtigo, Deleted is listed here. Names and types are paired by position.
        /// </summary>
        protected override void FillProperties(List<string> p) { p.Add("Nome"); p.Add("Preco"); p.Add("Deleted"); }
        protected override void FillTypes(List<Type> t) { t.Add(typeof(string)); t.Add(typeof(decimal)); t.Add(typeof(int)); }
        /// <summary>
        /// The three values match the direct call Artigo_Insert(nome, preco, 0) in the gateway
        /// test.
        /// </summary>
        protected override void FillParametersInsert(List<object> p) { p.Add(Nome); p.Add(Preco); p.Add((int)deleted); }
        /// <summary>
        /// The values match Artigo_Update(id, nome, preco) as called directly in the gateway test.
        /// </summary>
        protected override void FillParametersUpdate(List<object> p) { p.Add(ID); p.Add(Nome); p.Add(Preco); }
    }

    public class ArtigoT : Artigo<TestDb>
    {
        public ArtigoT() { }
        public ArtigoT(TestDb db) : base(db) { }
        /// <summary>
        /// The list is built on the same database object, so lists made from an entity share its
        /// connection settings.
        /// </summary>
        public override IDBEntityListBase GetListInstance() { return new ArtigosT(Database); }
    }

    /// <summary>The remoting gateway to a connection string with a misspelt option.</summary>
    public class MisspeltRemoteTestDb : RemoteTestDb
    {
        protected override DBConnectionStringResponse GetConnectionString()
        {
            // The option key "databse" is not a known one; the remoting test expects
            // CreateConnection to reject it with an ArgumentException.
            return new DBConnectionStringResponse("server=127.0.0.1;databse=wellavio_test");
        }
    }

    /// <summary>An entity whose rows cannot be read.</summary>
    public class UnreadableArtigo : Artigo<TestDb>
    {
        public UnreadableArtigo(TestDb db) : base(db) { }
        public override IDBEntityListBase GetListInstance() { return new ArtigosT(Database); }
        /// <summary>
        /// Throws for every row, so Select fails after its query is already running. This is the
        /// case the query-gate test needs.
        /// </summary>
        protected override bool InitFromReader(IbgDataReader dr) { throw new InvalidCastException("row cannot be read"); }
    }

    public abstract class ArtigoList<DB> : DBEntityListBase<Artigo<DB>, DB> where DB : IDBBase
    {
        protected ArtigoList(DB db) : base(db) { }
    }

    public class ArtigosT : ArtigoList<TestDb>
    {
        public ArtigosT(TestDb db) : base(db) { }
        /// <summary>
        /// The list calls this for each row it reads, giving every item the list's database.
        /// </summary>
        protected override Artigo<TestDb> CreateItem(TestDb database) { return new ArtigoT(database); }
    }

    /// <summary>The Artigo table mapped field by field (SQL Server flavour).</summary>
    public class ArtigoIR : IRItemBase
    {
        protected override string TableName { get { return "Artigo"; } }
        protected override void InitFields()
        {
            // Field positions follow the order of the Add calls: ID 0, Nome 1, Preco 2, Deleted 3.
            // The properties below index FieldValues by these numbers.
            AddKey<long>("ID");
            AddField<string>("Nome");
            AddField<decimal>("Preco");
            AddField<int>("Deleted");
        }
        public long ID { get { return GetField<long>(0); } }
        public string Nome { get { return GetField<string>(1); } set { FieldValues[1] = value; } }
        public decimal Preco { get { return GetField<decimal>(2); } set { FieldValues[2] = value; } }
        public int Deleted { get { return GetField<int>(3); } set { FieldValues[3] = value; } }
    }

    /// <summary>The Artigo table mapped without its key.</summary>
    public class ArtigoIRNoKey : IRItemBase
    {
        protected override string TableName { get { return "Artigo"; } }
        protected override void InitFields()
        {
            // With no AddKey, Nome is at position 0. The no-key test expects Insert to return 0
            // for this mapping.
            AddField<string>("Nome");
            AddField<decimal>("Preco");
            AddField<int>("Deleted");
        }
        public string Nome { set { FieldValues[0] = value; } }
        public decimal Preco { set { FieldValues[1] = value; } }
        public int Deleted { set { FieldValues[2] = value; } }
    }

    /// <summary>The Artigo table mapped field by field (MySQL flavour).</summary>
    public class ArtigoMy : MyIRItemBase
    {
        protected override string TableName { get { return "Artigo"; } }
        protected override void InitFields()
        {
            AddKey<long>("ID");
            AddField<string>("Nome");
            AddField<decimal>("Preco");
            AddField<int>("Deleted");
        }
        public long ID { get { return GetField<long>(0); } }
        public string Nome { get { return GetField<string>(1); } set { FieldValues[1] = value; } }
        /// <summary>
        /// Deleted is mapped at position 3 but has no property, so it can only be written through
        /// FieldValues.
        /// </summary>
        public decimal Preco { get { return GetField<decimal>(2); } set { FieldValues[2] = value; } }
    }

    /// <summary>The Artigo table mapped without its key (MySQL flavour).</summary>
    public class ArtigoMyNoKey : MyIRItemBase
    {
        protected override string TableName { get { return "Artigo"; } }
        protected override void InitFields()
        {
            AddField<string>("Nome");
            AddField<decimal>("Preco");
            AddField<int>("Deleted");
        }
        /// <summary>
        /// Only Nome can be set. The MySQL no-key test inserts with a name alone.
        /// </summary>
        public string Nome { set { FieldValues[0] = value; } }
    }

    [Table("PgArtigo")]
    public class PgArtigo : DBEntity
    {
        /// <summary>
        /// Each column is read by name through GetField, not by position.
        /// </summary>
        [Column] public int ID { get { return GetField<int>("ID"); } }
        [Column] public string Nome { get { return GetField<string>("Nome"); } }
        [Column] public decimal Preco { get { return GetField<decimal>("Preco"); } }
        /// <summary>
        /// Stored as an int and read as true only when it equals 1.
        /// </summary>
        [Column] public bool Ativo { get { return GetField<int>("Ativo") == 1; } }
        [Column] public DateTime Criado { get { return GetField<DateTime>("Criado"); } }
    }

    [File("Artigo")]
    public class ImportArtigo : DataBaseImportClass
    {
        [Field("ID", typeof(long))] public long ID { get; set; }
        /// <summary>
        /// Nome is declared with a length of 100, while ID and Preco declare their types.
        /// </summary>
        [Field("Nome", 100)] public string Nome { get; set; }
        [Field("Preco", typeof(decimal))] public decimal Preco { get; set; }
    }

    public class DataTests
    {
        /// <summary>
        /// Example: Unique("gw") gives "gw" followed by the first 12 hex digits of a new GUID, 14
        /// characters in all.
        /// </summary>
        static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 12); }

        static long InsertArtigo(TestDb db, string nome, decimal preco)
        {
            return new ArtigoT(db) { Nome = nome, Preco = preco }.Insert();
        }

        // L7: procedures called by name with values, a rolled-back transaction, reset.
        [Fact]
        public void Gateway_RunsProceduresByNameWithValuesAndTransactions()
        {
            var db = new TestDb();
            Assert.True(db.TestDBConnection());
            string nome = Unique("gw");
            // The values bind to the procedure's parameters in order: name, price and a deleted
            // flag of 0. The scalar result is the new ID, unboxed as a long.
            long id = (long)db.bgDatabase.ExecuteScalar("Artigo_Insert", nome, 2.5m, 0);
            Assert.True(id > 0);
            // Exactly one row is expected to be changed.
            Assert.Equal(1, db.bgDatabase.ExecuteNonQuery("Artigo_Update", id, nome, 3.75m));

            IbgDataReader dr = db.bgDatabase.ExecuteReader("Artigo_Select", id);
            Assert.True(dr.Read());
            Assert.Equal(nome, dr.GetString(1));
            Assert.Equal(3.75m, dr.GetDecimal(2));
            // The reader is handed back through the gateway before the next call.
            db.bgDatabase.Close(dr);

            db.StartTransaction();
            // The change made inside the transaction is undone by Rollback, so the read below
            // still sees 3.75.
            db.bgDatabase.ExecuteNonQuery("Artigo_Update", id, nome, 99m);
            db.Rollback();
            // Rollback must end the transaction as well as undo it.
            Assert.False(db.IsInTransaction);
            dr = db.bgDatabase.ExecuteReader("Artigo_Select", id);
            dr.Read();
            Assert.Equal(3.75m, dr.GetDecimal(2));
            db.bgDatabase.Close(dr);

            // A procedure of that name in a second database of the server (.ci/databases.sh) is
            // not this one's: its parameters are not taken too.
            using (var c = db.bgDatabase.CreateConnection())
            {
                c.Open();
                var command = c.CreateCommand();
                foreach (string database in new[] { "wellavio_test", "wellavio_other" })
                {
                    // CREATE OR REPLACE lets the test run again on the same server. Both copies
                    // take one INT parameter named pValue.
                    command.CommandText = "CREATE OR REPLACE PROCEDURE " + database + ".Gateway_Echo(IN pValue INT) SELECT pValue";
                    command.ExecuteNonQuery();
                }
            }
            // If the gateway gathered the parameters of both copies, it would have two pValue
            // parameters for one value. The test expects the single value 5 to come back.
            Assert.Equal(5, Convert.ToInt32(db.bgDatabase.ExecuteScalar("Gateway_Echo", 5)));

            IbgDatabase before = db.bgDatabase;
            db.Reset();
            // Reset must give db a new bgDatabase object. The test also expects Version.Version to
            // be empty afterwards.
            Assert.NotSame(before, db.bgDatabase);
            Assert.Equal("", db.Version.Version);
        }

        [Fact]
        public void Gateway_FailedCallAsksForRetryAndRethrowsWhenDeclined()
        {
            var db = new TestDb { RetryAnswer = false };
            // The name is longer than the column allows: the server refuses the insert.
            Assert.ThrowsAny<System.Data.Common.DbException>(() => db.bgDatabase.ExecuteNonQuery("Artigo_Insert", new string('x', 150), 1m, 0));
            // The first failure asks once. With RetryAnswer false, the DbException is rethrown
            // rather than retried.
            Assert.Equal(1, db.RetryAsked);
            // The user is asked once per failure on every path.
            Assert.ThrowsAny<System.Data.Common.DbException>(() => db.bgDatabase.ExecuteScalar("Artigo_Insert", new string('x', 150), 1m, 0));
            // The cast reaches bgDatabase's text-query ExecuteScalar, so the SQL-text path is
            // counted too.
            Assert.ThrowsAny<System.Data.Common.DbException>(() => ((bgDatabase)db.bgDatabase).ExecuteScalar("SELECT Nome FROM NoSuchTable"));
            Assert.ThrowsAny<System.Data.Common.DbException>(() => db.bgDatabase.ExecuteReader("NoSuch_Select"));
            // Counting from 1: the scalar call, the text query and the missing procedure each add
            // one, giving 4.
            Assert.Equal(4, db.RetryAsked);
        }

        [Fact]
        public async Task Gateway_CallsRefusedBeforeTheServerReleaseTheQueryGate()
        {
            var db = new TestDb { RetryAnswer = false };
            // Runs a reader call on another thread. It returns true if that call finishes within
            // 20 seconds, and false if it waits on a gate that was never released.
            Func<Task<bool>> othersCanQuery = async () =>
            {
                var other = Task.Run(() => db.bgDatabase.Close(db.bgDatabase.ExecuteReader("Artigo_Select", 0L)));
                return await Task.WhenAny(other, Task.Delay(TimeSpan.FromSeconds(20))) == other;
            };
            // One value too few for the procedure: the gateway refuses the call itself.
            Assert.Throws<InvalidOperationException>(() => db.bgDatabase.ExecuteScalar("Artigo_Insert", "x"));
            Assert.True(await othersCanQuery(), "the query gate stayed held after a refused scalar call");
            db.StartTransaction();
            // Two values for Artigo_Select's one parameter, this time through the overload that
            // takes the local transaction.
            Assert.Throws<InvalidOperationException>(() => db.bgDatabase.ExecuteReader(db.LocalTransaction, "Artigo_Select", 1L, 2L));
            db.Rollback();
            // The gate must be free again after the refused reader call and the Rollback.
            Assert.True(await othersCanQuery(), "the query gate stayed held after a refused reader call");
        }

        [Fact]
        public void Gateway_FailedCommitReachesTheCallerAndEndsTheTransaction()
        {
            var db = new TestDb();
            db.StartTransaction();
            // The server drops the idle transaction's connection: the commit cannot go through.
            ((bgDatabase)db.bgDatabase).ExecuteScalar("SET SESSION wait_timeout = 1");
            System.Threading.Thread.Sleep(3000);
            Assert.ThrowsAny<Exception>(() => db.Commit());
            // Even when Commit throws, the database object must no longer report an open
            // transaction.
            Assert.False(db.IsInTransaction);
        }

        // L8: entity and list through their procedures.
        [Fact]
        public void Entities_InsertSelectUpdatePurgeAndListOperations()
        {
            var db = new TestDb();
            // Two seconds before now, so rows inserted just after this line still count as changed
            // since start if the server clock runs slightly behind.
            DateTime start = DateTime.Now.AddSeconds(-2);
            string b = Unique("b"), a = Unique("a");
            var item = new ArtigoT(db) { Nome = b, Preco = 1.5m };
            // ID is still 0 on a new item, and UpdateOrInsert inserts it and returns the new ID.
            Assert.True(item.UpdateOrInsert() > 0);
            long idA = InsertArtigo(db, a, 7m);

            var loaded = new ArtigoT(db);
            Assert.True(loaded.Select(item.ID));
            Assert.Equal(b, loaded.Nome);
            loaded.Preco = 4m;
            Assert.True(loaded.Update());
            // Parse with the loaded item's own ID is expected to return that same object, not a
            // new one.
            Assert.Same(loaded, loaded.Parse(item.ID.ToString()));
            Assert.Equal(4m, loaded.Preco);

            var list = new ArtigosT(db);
            list.GetUpdates(start);
            // GetUpdates can return rows written by other tests, so the list is narrowed to this
            // test's two names.
            list.Filter(p => p.Nome == a || p.Nome == b);
            Assert.Equal(2, list.Count);
            // "a…" sorts before "b…", whatever the GUID digits.
            list.Sort("Nome");
            Assert.Equal(new[] { a, b }, list.Select(p => p.Nome).ToArray());
            // Prices become "004" for b (set to 4 by the Update above) and "007" for a (7), so the
            // text sort puts b first.
            list.Sort<ArtigoT>(p => p.Preco.ToString("000"));
            Assert.Equal(new[] { b, a }, list.Select(p => p.Nome).ToArray());
            Assert.Equal(a, list.GetByID(idA).Nome);

            var lazy = new WellaVio.Data.Lazy<ArtigoT>(new ArtigoT(db));
            // Lazy is expected to keep the object it loads for an ID, so both calls give the same
            // instance.
            Assert.Same(lazy.GetValue(idA), lazy.GetValue(idA));

            // Purge removes the row itself, so neither Select nor SelectAll finds it afterwards,
            // while the other row stays.
            Assert.True(loaded.Purge());
            Assert.False(new ArtigoT(db).Select(item.ID));
            var all = new ArtigosT(db);
            all.SelectAll();
            Assert.False(all.Contains(item.ID));
            Assert.True(all.Contains(idA));
        }

        [Fact]
        public void Entities_MissingRowsAreReportedNotThrownOrReturned()
        {
            var db = new TestDb();
            long missing = InsertArtigo(db, Unique("mi"), 1m);
            // Only the ID is set: Purge needs nothing else to remove the row.
            new ArtigoT(db) { ID = missing }.Purge();
            // A missing row makes Parse return null rather than throw.
            Assert.Null(new ArtigoT(db).Parse(missing.ToString()));

            string nome = Unique("wb");
            var item = new ArtigoT(db) { ID = InsertArtigo(db, nome, 1m), Nome = nome, Preco = 2m };
            // The base points at the purged row, so UpdateWithBase returns false. It must also
            // leave no transaction open.
            Assert.False(item.UpdateWithBase(new ArtigoT(db) { ID = missing, Nome = "x" }));
            Assert.False(db.IsInTransaction);
        }

        [Fact]
        public void Entities_CreateInstanceBindsTheEntityToTheDatabase()
        {
            var db = new TestDb();
            // CreateInstance and CreateListInstanceFromListType are expected to bind what they
            // build to the db they were called on.
            var entity = (ArtigoT)db.CreateInstance(typeof(ArtigoT));
            Assert.Same(db, entity.Database);
            var list = (ArtigosT)db.CreateListInstanceFromListType(typeof(ArtigosT));
            Assert.Same(db, list.Database);
        }

        [Fact]
        public void Entities_InsertAllReportsFailureWhenRetryIsDeclined()
        {
            // Artigo_InsertTable takes a table-valued parameter, which only SQL Server has: the
            // call fails on MariaDB, and a declined retry must not count as inserted.
            var db = new TestDb { RetryAnswer = false };
            var list = new ArtigosT(db);
            list.Add(new ArtigoT(db) { Nome = Unique("ia"), Preco = 1m });
            // With RetryAnswer false, the failed call must show as false and not as a successful
            // insert.
            Assert.False(list.InsertAll());
        }

        [Fact]
        public async Task Entities_FailedSelectReleasesTheQueryGateForOtherThreads()
        {
            var db = new TestDb { RetryAnswer = false };
            long id = InsertArtigo(db, Unique("ur"), 1m);
            // The InvalidCastException from UnreadableArtigo must reach the caller unchanged.
            Assert.Throws<InvalidCastException>(() => new UnreadableArtigo(db).Select(id));

            // A second thread must still be able to query within 20 seconds, which shows the
            // failed Select released the gate.
            var other = Task.Run(() =>
            {
                IbgDataReader dr = db.bgDatabase.ExecuteReader("Artigo_Select", id);
                db.bgDatabase.Close(dr);
            });
            Assert.True(await Task.WhenAny(other, Task.Delay(TimeSpan.FromSeconds(20))) == other, "the query gate stayed held after the failed Select");
            // The row is purged at the end, since its unreadable mapping is no use to other tests.
            new ArtigoT(db) { ID = id }.Purge();
        }

        // L9: a text query read into report lines, and its column list.
        [Fact]
        public void Report_ExecuteSelectAndSelectFields()
        {
            var db = new TestDb();
            string nome = Unique("r");
            InsertArtigo(db, nome, 12.5m);
            var gateway = (bgDatabase)db.bgDatabase;
            // Other runs may also have rows priced 12.5, so the line is picked by this test's name
            // below.
            var report = gateway.ExecuteSelect("SELECT Nome, Preco FROM Artigo WHERE Preco = 12.5 ORDER BY ID");
            var line = report.First(l => (string)l[0].Value == nome);
            Assert.Equal(nome, line[0].ValueAsString);
            Assert.Equal(12.5m, (decimal)line[1].Value);
            // indexOfNome gives a column's position in the line: Preco is the second column,
            // position 1.
            Assert.Equal(1, line.indexOfNome("Preco"));

            // GetSelectFields returns the columns in select order, each with a .NET type;
            // DataAlteracao comes back as DateTime.
            var fields = gateway.GetSelectFields("SELECT ID, Nome, DataAlteracao FROM Artigo");
            Assert.Equal(new[] { "ID", "Nome", "DataAlteracao" }, fields.Select(f => f.Name).ToArray());
            Assert.Equal(typeof(DateTime), fields[2].Type);

            // A failed query reaches the caller; a result that cannot be read leaves other queries free.
            Assert.ThrowsAny<System.Data.Common.DbException>(() => gateway.ExecuteSelect("SELECT Nome FROM NoSuchTable"));
            // The zero date cannot become a DateTime, so reading the result throws. The query
            // after it must still run on another thread within 20 seconds.
            Assert.ThrowsAny<Exception>(() => gateway.ExecuteSelect("SELECT CAST('0000-00-00' AS DATETIME) AS Dia"));
            var other = Task.Run(() => gateway.ExecuteSelect("SELECT 1 AS Um"));
            Assert.True(other.Wait(TimeSpan.FromSeconds(20)), "the query gate stayed held after a failed read");
        }

        // L10: the remoting gateway hands out detached readers.
        [Fact]
        public void Remoting_EntitiesWorkThroughDetachedReaders()
        {
            var db = new RemoteTestDb();
            // RemoteTestDb's override is expected to produce a MioRemotingDatabase.
            Assert.IsType<MioRemotingDatabase>(db.bgDatabase);
            string nome = Unique("rm");
            long id = InsertArtigo(db, nome, 5m);
            Assert.True(id > 0);

            var list = new ArtigosT(db);
            list.SelectAll();
            // LocalGetByID looks in the rows SelectAll already loaded.
            Assert.Equal(nome, list.LocalGetByID(id).Nome);

            IbgDataReader dr = db.bgDatabase.ExecuteReader("Artigo_Select", id);
            Assert.IsType<bgRemotingDataReader>(dr);
            // The reader reports itself closed and can still be read, so its rows were copied
            // before it was handed out. It holds one row, so the second Read returns false.
            Assert.True(dr.IsClosed);
            Assert.True(dr.Read());
            Assert.Equal(5m, dr.GetDecimal(2));
            Assert.False(dr.Read());
        }

        [Fact]
        public void Remoting_GetValuesCopiesEveryColumnOfARowWithNulls()
        {
            var db = new RemoteTestDb();
            // A null Nome goes in as a database NULL.
            long id = InsertArtigo(db, null, 5m);
            IbgDataReader dr = db.bgDatabase.ExecuteReader("Artigo_Select", id);
            dr.Read();
            var values = new object[dr.FieldCount];
            // GetValues must fill every column and return the count. NULLs come back as
            // DBNull.Value, not as null.
            Assert.Equal(dr.FieldCount, dr.GetValues(values));
            Assert.Equal(DBNull.Value, values[1]);
            Assert.Equal(5m, values[2]);
        }

        [Fact]
        public void Remoting_FailedCallsReachTheCallerWhenRetryIsDeclined()
        {
            var db = new RemoteTestDb { RetryAnswer = false };
            string tooLong = new string('x', 150);
            // Each call path, including ExecuteReader and the text query below, must let the
            // DbException through once retry is declined.
            Assert.ThrowsAny<System.Data.Common.DbException>(() => db.bgDatabase.ExecuteNonQuery("Artigo_Insert", tooLong, 1m, 0));
            Assert.ThrowsAny<System.Data.Common.DbException>(() => db.bgDatabase.ExecuteScalar("Artigo_Insert", tooLong, 1m, 0));
            Assert.ThrowsAny<System.Data.Common.DbException>(() => db.bgDatabase.ExecuteReader("Artigo_Insert", tooLong, 1m, 0));
            Assert.ThrowsAny<System.Data.Common.DbException>(() => ((MioRemotingDatabase)db.bgDatabase).ExecuteSelect("SELECT NoColumn FROM Artigo"));
            // The unknown key in the connection string must fail with an ArgumentException when
            // the connection is created.
            Assert.ThrowsAny<ArgumentException>(() => new MisspeltRemoteTestDb().bgDatabase.CreateConnection());
        }

        // L11: table-mapped CRUD in SQL Server's dialect ([names], @@IDENTITY), the connection
        // named in the config file.
        [Fact]
        public void TableMapped_SqlServerFlavourCrud()
        {
            // This overload takes the name of a connection string in App.config.
            CDB.Init("WellaVioSqlServer");
            string nome = Unique("ir");
            var item = new ArtigoIR { Nome = nome, Preco = 8m, Deleted = 0 };
            long id = item.Insert();
            Assert.True(id > 0);
            // Insert is expected to set the item's ID to the value it returns.
            Assert.Equal(id, item.ID);

            // The static GetByID returns null once the row is gone, as checked after Delete.
            var loaded = IRListBase<ArtigoIR>.GetByID(id);
            Assert.Equal(nome, loaded.Nome);
            loaded.Preco = 9m;
            Assert.True(loaded.Update());

            var list = new IRListBase<ArtigoIR>();
            // FilterQuery takes the condition text of a WHERE clause.
            list.FilterQuery("Preco = 9");
            Assert.Contains(list, p => p.ID == id);

            Assert.True(loaded.Delete());
            Assert.Null(IRListBase<ArtigoIR>.GetByID(id));
        }

        [Fact]
        public void TableMapped_SqlServerFlavourAfterAnOracleInstance()
        {
            string cs = ConfigurationManager.ConnectionStrings["WellaVioSqlServer"].ConnectionString;
            // Oracle's client is not on this machine: that instance is not made, after its syntax was set.
            Assert.ThrowsAny<ArgumentException>(() => CDB.Init("Oracle.DataAccess.Client", cs, false));
            // After the failed Oracle Init, a fresh Init with the SQL Server settings must work
            // and be able to insert.
            CDB.Init("WellaVioSqlServer");
            Assert.True(new ArtigoIR { Nome = Unique("or"), Preco = 8m, Deleted = 0 }.Insert() > 0);
            // No row: the value type's default.
            Assert.Equal(0, CDB.Instance.GetProperty<int>("SELECT Deleted FROM Artigo WHERE 1 = 0"));
        }

        [Fact]
        public void TableMapped_FailedCommitReachesTheCaller()
        {
            CDB.Init("WellaVioSqlServer");
            CDB.Instance.StartTransaction();
            // The server drops the idle transaction's connection: the commit cannot go through.
            var command = CDB.Instance.LocalTransaction.Connection.CreateCommand();
            command.Transaction = CDB.Instance.LocalTransaction;
            command.CommandText = "SET SESSION wait_timeout = 1";
            command.ExecuteNonQuery();
            System.Threading.Thread.Sleep(3000);
            Assert.ThrowsAny<Exception>(() => CDB.Instance.Commit());
            // As with the gateway, a failed commit must leave no open transaction behind.
            Assert.False(CDB.Instance.IsInTransaction);
        }

        [Fact]
        public void TableMapped_SqlServerFlavourInsertsIntoATableWithNoKey()
        {
            CDB.Init("WellaVioSqlServer");
            string nome = Unique("nk");
            // With no key, Insert returns 0, but the row is still written and is found by its name
            // below.
            Assert.Equal(0, new ArtigoIRNoKey { Nome = nome, Preco = 2m, Deleted = 0 }.Insert());
            var list = new IRListBase<ArtigoIR>();
            list.FilterQuery("Nome = '" + nome + "'");
            Assert.Equal(2m, list.Single().Preco);
            list.Single().Delete();
        }

        // L12: table-mapped CRUD in MySQL's dialect.
        [Fact]
        public void TableMapped_MysqlFlavourCrud()
        {
            // Unlike CDB.Init above, this takes the connection string itself rather than its name.
            CDBMysql.Init(ConfigurationManager.ConnectionStrings["WellaVioData"].ConnectionString);
            // Nome is left unset and read back as null.
            var item = new ArtigoMy { Preco = 6m };
            long id = item.Insert();
            Assert.True(id > 0);

            var loaded = MyIRListBase<ArtigoMy>.GetByID(id);
            Assert.Null(loaded.Nome);
            string nome = Unique("my");
            loaded.Nome = nome;
            Assert.True(loaded.Update());

            var list = new MyIRListBase<ArtigoMy>();
            list.FilterQuery("Preco = 6");
            Assert.Equal(nome, list.Single(p => p.ID == id).Nome);

            Assert.True(loaded.Delete());
            Assert.Null(MyIRListBase<ArtigoMy>.GetByID(id));
            list.FilterQuery("Preco = 6");
            // The list is filtered again, so the deleted row is gone from a fresh query and not
            // just from the earlier result.
            Assert.DoesNotContain(list, p => p.ID == id);
        }

        [Fact]
        public void TableMapped_MysqlRollbackUndoesTheInsert()
        {
            CDBMysql.Init(ConfigurationManager.ConnectionStrings["WellaVioData"].ConnectionString);
            CDBMysql.Instance.StartTransaction();
            long id = new ArtigoMy { Nome = Unique("tx"), Preco = 1m }.Insert();
            // The ID returned inside the rolled-back transaction is still positive, but the row no
            // longer exists.
            CDBMysql.Instance.Rollback();
            Assert.True(id > 0);
            Assert.Null(MyIRListBase<ArtigoMy>.GetByID(id));
        }

        [Fact]
        public void TableMapped_MysqlDecimalsUnderACommaCultureAndKeysByValue()
        {
            CDBMysql.Init(ConfigurationManager.ConnectionStrings["WellaVioData"].ConnectionString);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // pt-PT writes decimals with a comma, so 6.5 and 7.25 must still reach the server and
            // come back as the same values. The old culture is restored in the finally.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("pt-PT");
            try
            {
                long id = new ArtigoMy { Nome = Unique("pt"), Preco = 6.5m }.Insert();
                var loaded = MyIRListBase<ArtigoMy>.GetByID(id);
                Assert.Equal(6.5m, loaded.Preco);
                // A null Nome is also sent in the same Update.
                loaded.Nome = null;
                loaded.Preco = 7.25m;
                Assert.True(loaded.Update());
                var again = MyIRListBase<ArtigoMy>.GetByID(id);
                Assert.Equal(7.25m, again.Preco);
                // again and loaded are different objects with the same ID, so EqualsByKey compares
                // by key value.
                Assert.True(again.EqualsByKey(loaded));
                again.Delete();
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }

        [Fact]
        public void TableMapped_MysqlClassCodeAndPropertyOfNoRow()
        {
            CDBMysql.Init(ConfigurationManager.ConnectionStrings["WellaVioData"].ConnectionString);
            // ClassCode returns C# source for the table's mapping, with field types written as
            // full System type names.
            string code = CDBMysql.Instance.ClassCode("Artigo");
            Assert.Contains("AddField<System.Int64>(\"ID\");", code);
            Assert.Contains("public System.String Nome", code);
            // A query with no row gives the type's default value, 0.
            Assert.Equal(0L, CDBMysql.Instance.GetProperty<long>("SELECT ID FROM Artigo WHERE ID < 0"));
        }

        [Fact]
        public void TableMapped_MysqlInsertsIntoATableWithNoKey()
        {
            CDBMysql.Init(ConfigurationManager.ConnectionStrings["WellaVioData"].ConnectionString);
            string nome = Unique("mk");
            // A keyless insert returns 0. The row is then found by its name and removed.
            Assert.Equal(0, new ArtigoMyNoKey { Nome = nome }.Insert());
            var list = new MyIRListBase<ArtigoMy>();
            list.FilterQuery("Nome = '" + nome + "'");
            Assert.True(list.Single().Delete());
        }

        // L13: the mini-ORM on PostgreSQL.
        [Fact]
        public void MiniOrm_PostgresReadsEntitiesAndRollsBack()
        {
            var db = new PGDatabase("127.0.0.1", "wellavio_test", "wellavio", "wellavio");
            string nome = Unique("pg");
            // The SQL uses @n and friends, while AddParameter is given the names without the @.
            var insert = db.CreateCommand("INSERT INTO PgArtigo (Nome, Preco, Ativo, Criado) VALUES (@n, @p, @a, @c)");
            db.AddParameter(insert, "n", nome);
            db.AddParameter(insert, "p", 3.25m);
            db.AddParameter(insert, "a", true);
            db.AddParameter(insert, "c", new DateTime(2024, 5, 6, 7, 8, 9));
            Assert.Equal(1, db.ExecuteNonQuery(insert));

            Assert.Contains(db.GetAll<PgArtigo>("ORDER BY ID"), p => p.Nome == nome);
            // The reader GetAll used is closed before the next command is built.
            db.CloseReader();
            var select = db.CreateCommand("SELECT ID, Nome, Preco, Ativo, Criado FROM PgArtigo WHERE Nome = @n");
            db.AddParameter(select, "n", nome);
            var row = db.GetFromCommand<PgArtigo>(select).Single();
            Assert.Equal(3.25m, row.Preco);
            Assert.True(row.Ativo);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), row.Criado);

            db.BeginTransaction();
            var delete = db.CreateCommand("DELETE FROM PgArtigo WHERE Nome = @n");
            db.AddParameter(delete, "n", nome);
            db.ExecuteNonQuery(delete);
            db.Rollback();
            var count = db.CreateCommand("SELECT COUNT(*) FROM PgArtigo WHERE Nome = @n");
            db.AddParameter(count, "n", nome);
            // Rollback undid the delete, so the row is still counted. PostgreSQL's COUNT is a
            // bigint, read as a long.
            Assert.Equal(1L, db.ExecuteScalar<long>(count));
            // Expects GetDateTime to equal the local date at midnight.
            Assert.Equal(DateTime.Today, db.GetDateTime());
        }

        [Fact]
        public void MiniOrm_PostgresReadersCloseAndKeepThePendingTransaction()
        {
            var db = new PGDatabase("127.0.0.1", "wellavio_test", "wellavio", "wellavio");
            db.GetAll<PgArtigo>();
            db.Query<PgArtigo>("SELECT ID, Nome, Preco, Ativo, Criado FROM PgArtigo");
            // The command selects two of PgArtigo's five columns, so mapping its rows must throw.
            Assert.ThrowsAny<Exception>(() => db.GetFromCommand<PgArtigo>(db.CreateCommand("SELECT ID, Nome FROM PgArtigo")));

            string nome = Unique("pt");
            db.BeginTransaction();
            var insert = db.CreateCommand("INSERT INTO PgArtigo (Nome) VALUES (@n)");
            db.AddParameter(insert, "n", nome);
            db.ExecuteNonQuery(insert);
            var select = db.CreateCommand("SELECT ID, Nome, Preco, Ativo, Criado FROM PgArtigo WHERE Nome = @n");
            db.AddParameter(select, "n", nome);
            // Inside the transaction, the uncommitted insert is already visible to a read on the
            // same database object.
            Assert.Single(db.GetFromCommand<PgArtigo>(select));
            db.Commit();
            var delete = db.CreateCommand("DELETE FROM PgArtigo WHERE Nome = @n");
            db.AddParameter(delete, "n", nome);
            // The delete finds one row after Commit, which shows the commit kept the insert.
            Assert.Equal(1, db.ExecuteNonQuery(delete));
        }

        // L14: import through DatabaseHelper with the provider named in the config file.
        [Fact]
        public void Import_ReadsTypedRowsAndSchema()
        {
            var db = new TestDb();
            string nome = Unique("im");
            long id = InsertArtigo(db, nome, 4.5m);
            // Two rows share the name, and the one inserted first is picked by ID below.
            InsertArtigo(db, nome, 4.5m);
            // The provider and connection string both come from the "WellaVioSqlServer" entry in
            // App.config.
            var import = new DataBaseImport(Providers.ConfigDefined, "WellaVioSqlServer");
            var progress = new List<int>();
            UpdateClient.ProgressDelegate onProgress = (message, percent) => progress.Add(percent);
            // ImportEvents.ProgressEvent is a static event, so the handler is removed in the
            // finally to stop it running in later tests.
            ImportEvents.ProgressEvent += onProgress;
            List<ImportArtigo> rows;
            try { rows = import.GetList<ImportArtigo>("Preco = 4.5"); }
            finally { ImportEvents.ProgressEvent -= onProgress; }
            var row = rows.Single(r => r.ID == id);
            // Each row reports its share of the rows read, up to 100 on the last.
            Assert.Equal(rows.Count, progress.Count);
            // The checks accept any non-decreasing sequence that starts above 0 and ends at 100,
            // with one value per row returned.
            Assert.True(progress[0] > 0 && progress.SequenceEqual(progress.OrderBy(p => p)));
            Assert.Equal(100, progress.Last());
            Assert.Equal(nome, row.Nome);
            Assert.Equal(4.5m, row.Preco);

            // GetShcema returns the table's columns as rows with a ColumnName column.
            DataTable schema = import.GetShcema("Artigo");
            Assert.Contains(schema.Rows.Cast<DataRow>(), r => (string)r["ColumnName"] == "DataAlteracao");
        }

        [Fact]
        public void Import_ReaderFailurePartwayReachesTheCaller()
        {
            var db = new TestDb();
            string first = Unique("if"), second = Unique("if");
            InsertArtigo(db, first, 1m);
            InsertArtigo(db, second, 2m);
            InsertArtigo(db, second, 3m);
            var import = new DataBaseImport(Providers.ConfigDefined, "WellaVioSqlServer");
            // The subquery finds one row for the first name and two for the second: the server
            // fails after the first row is read.
            Assert.ThrowsAny<System.Data.Common.DbException>(() => import.GetList<ImportArtigo>("Nome IN ('" + first + "','" + second + "') AND ID = (SELECT b.ID FROM Artigo b WHERE b.Nome = Artigo.Nome)"));
        }
    }
}
