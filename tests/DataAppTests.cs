/*
 * Runs entities through the DBEntityBase paths that need a started application. Each test starts a
 * SecApp with bgApplicationBase.Run, works on SecArtigoT rows through a TestDb, and calls
 * bgApplicationBase.Stop in a finally, so the next test can start its own application. SecApp
 * turns VerificaBloqueados on, and SecArtigo marks Nome and Preco with BlockProp and carries a
 * HASH column, so reads and saves meet the row-hash checks. Every test here sits in the
 * "bgApplicationBase" xUnit collection, so xUnit runs them one at a time instead of letting them
 * start and stop the same application together.
 */
using System;
using System.Collections.Generic;
using WellaVio.Applications;
using WellaVio.Data;
using Xunit;

// L8 paths of DBEntityBase that need a running application (bgApplicationBase.Instance): the soft
// Delete (computer of Info) and the ISecTables row HASH. Procedures SecArtigo_* in tests/sql/data-mariadb.sql.
namespace WellaVio.Tests.DataJobs
{
    /// <summary>An application that checks the HASH of the rows it reads.</summary>
    public class SecApp : ConsoleApp
    {
        /// <summary>
        /// Set to true for the application of every test here; the hash tests rely on it when they
        /// expect tampered rows to be refused.
        /// </summary>
        public override bool VerificaBloqueados => true;
    }

    /// <summary>An entity whose rows carry a HASH over Nome and Preco.</summary>
    public abstract class SecArtigo<DB> : DBEntityBase<DB>, ISecTables where DB : IDBBase
    {
        protected SecArtigo(DB db) : base(db) { }
        public override long ID { get; set; }
        [BlockProp] public string Nome { get; set; }
        [BlockProp] public decimal Preco { get; set; }
        public string HASH { get; set; }
        /// <summary>
        /// Defaults to true. The mismatch test sets it to false to check that Update refuses values
        /// the stored HASH does not cover.
        /// </summary>
        public bool UpdateHash { get; set; } = true;
        /// <summary>
        /// Read from reader column 5, with NULL read as 0. The soft-delete test expects it to hold
        /// bgApplicationBase.Info.Computer.ID after Delete.
        /// </summary>
        public long DeletedPC { get; set; }
        public override Deleteds deleted { get; set; }
        public override string DisplayName { get { return Nome; } }
        public override bool NoError { get { return true; } }
        public override string ErrorMsg() { return ""; }
        public override bool CanUpdate() { return true; }
        public override bool CanDelete() { return true; }
        public override bool CalcularHash() { return true; }

        protected override bool InitFromReader(IbgDataReader dr)
        {
            // The column order ID, Nome, Preco, HASH, deleted, DeletedPC must match the result of
            // the SecArtigo_* select procedure.
            ID = dr.GetInt64(0);
            Nome = dr.GetString(1);
            Preco = dr.GetDecimal(2);
            HASH = dr.GetString(3);
            deleted = (Deleteds)dr.GetInt32(4);
            DeletedPC = dr.IsDBNull(5) ? 0 : dr.GetInt64(5);
            return true;
        }
        /// <summary>
        /// Names and types are paired by position: Nome/string, Preco/decimal, HASH/string. deleted
        /// is not listed.
        /// </summary>
        protected override void FillProperties(List<string> p) { p.Add("Nome"); p.Add("Preco"); p.Add("HASH"); }
        protected override void FillTypes(List<Type> t) { t.Add(typeof(string)); t.Add(typeof(decimal)); t.Add(typeof(string)); }
        /// <summary>
        /// Values go to the procedures by position. Insert sends Nome, Preco, HASH, deleted; Update
        /// sends ID first and no deleted value.
        /// </summary>
        protected override void FillParametersInsert(List<object> p) { p.Add(Nome); p.Add(Preco); p.Add(HASH); p.Add((int)deleted); }
        protected override void FillParametersUpdate(List<object> p) { p.Add(ID); p.Add(Nome); p.Add(Preco); p.Add(HASH); }
    }

    public class SecArtigoT : SecArtigo<TestDb>
    {
        public SecArtigoT(TestDb db) : base(db) { }
        /// <summary>
        /// No list type exists for this entity, and the tests only use single-row calls.
        /// </summary>
        public override IDBEntityListBase GetListInstance() { return null; }
    }

    [Collection("bgApplicationBase")]
    public class DataAppTests
    {
        static long InsertSecArtigo(TestDb db, decimal preco)
        {
            // The name is "sec" plus the first 12 hex digits of a new GUID, so rows from repeated
            // runs against the same tables do not collide. Insert returns the new row's ID.
            return new SecArtigoT(db) { Nome = "sec" + Guid.NewGuid().ToString("N").Substring(0, 12), Preco = preco }.Insert();
        }

        [Fact]
        public void SoftDeleteMarksTheRowDeletedWithTheApplicationsComputer()
        {
            // The application must run before any entity work, because Delete and the HASH checks
            // read from it.
            bgApplicationBase.Run(new SecApp());
            try
            {
                var db = new TestDb();
                long id = InsertSecArtigo(db, 2.50m);
                var item = new SecArtigoT(db);
                Assert.True(item.Select(id));
                // A soft delete: the row stays in the table and is only marked.
                Assert.True(item.Delete());

                // A fresh entity: the row is gone for Select, not a HASH failure.
                Assert.False(new SecArtigoT(db).Select(id));
                // SelectIncludingDeleteds still finds the row, and the mark and the computer ID
                // can be read back from it.
                var deleted = new SecArtigoT(db);
                Assert.True(deleted.SelectIncludingDeleteds(id));
                Assert.Equal(Deleteds.Deleted, deleted.deleted);
                Assert.Equal(bgApplicationBase.Info.Computer.ID, deleted.DeletedPC);
            }
            finally { bgApplicationBase.Stop(); }
        }

        [Fact]
        public void RowHashMismatchIsRefusedOnReadAndOnSave()
        {
            bgApplicationBase.Run(new SecApp());
            try
            {
                var db = new TestDb();
                long id = InsertSecArtigo(db, 3.00m);
                var item = new SecArtigoT(db);
                Assert.True(item.Select(id));

                // Changed under the stored HASH: the row is refused on read.
                db.bgDatabase.ExecuteNonQuery("SecArtigo_Update", id, item.Nome, 99m, item.HASH);
                // A fresh entity reads the changed Preco together with the old HASH. The test
                // expects a plain Exception whose message is exactly "Error 0x007".
                Assert.Equal("Error 0x007", Assert.Throws<Exception>(() => new SecArtigoT(db).Select(id)).Message);

                // An entity that may not re-hash refuses to save values its HASH does not cover.
                item.UpdateHash = false;
                item.Preco = 4m;
                // The save is refused with a different message, "0x008", so a caller can tell a
                // refused save from a refused read.
                Assert.Equal("0x008", Assert.Throws<Exception>(() => item.Update()).Message);
            }
            finally { bgApplicationBase.Stop(); }
        }

        [Fact]
        public void RowHashCoversAnEmptyValue()
        {
            bgApplicationBase.Run(new SecApp());
            // Nome is left null, and the insert must still return a positive ID with the HASH
            // computed over the missing value.
            try { Assert.True(new SecArtigoT(new TestDb()) { Preco = 1m }.Insert() > 0); }
            finally { bgApplicationBase.Stop(); }
        }
    }
}
