/*
 * Runs the quotation store singleton end to end inside a throwaway working folder. The test points
 * the current directory at a fresh temp folder, then inserts, reads back, deletes, reloads and
 * finally drops the "quote" database, checking the contents after each step. At the end it checks
 * that the folder holds no .db files. The finally block moves back to the old directory before
 * deleting the folder.
 */
using System;
using System.IO;
using System.Linq;
using COM.QuotationDataBase;
using Xunit;

namespace LANVOVIK.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// The store's record type, whose property names are what DeleteData's field-name argument
        /// refers to.
        /// </summary>
        public class Quote
        {
            public string Code { get; set; }
            public int Vol { get; set; }
        }

        [Fact]
        public void InsertFindDeleteAndReloadOnATemporaryFolder()
        {
            string old = Environment.CurrentDirectory;
            // The "N" format gives 32 hex digits with no dashes, so each run gets its own folder.
            string dir = Path.Combine(Path.GetTempPath(), "store" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
            try
            {
                var db = OprateDataBase.Instance;
                // Drops any leftover database first, so the empty check starts from a known state.
                db.DeleteDateBase("quote");
                Assert.Empty(db.FindByTable<Quote>("quote", "q"));
                db.InsertDataToTable(new Quote { Code = "A", Vol = 1 }, "quote", "q");
                db.InsertDataToTable(new[] { new Quote { Code = "B", Vol = 2 }, new Quote { Code = "C", Vol = 3 } }.ToList(), "quote", "q");
                Assert.Equal(new[] { "A", "B", "C" }, db.FindByTable<Quote>("quote", "q").Select(q => q.Code));

                db.DeleteData<Quote, string>("Code", "quote", "q", "B");
                // Vol is an int but the value is passed as a long, and the assertion below expects
                // A, whose Vol is 1, to remain.
                db.DeleteData<Quote, long>("Vol", "quote", "q", 1L);
                Assert.Equal(new[] { "A", "C" }, db.FindByTable<Quote>("quote", "q").Select(q => q.Code));

                // Removes the record stored last, C, which leaves only A.
                db.DeleteLastData<Quote>("quote", "q");
                Assert.Equal(new[] { "A" }, db.FindByTable<Quote>("quote", "q").Select(q => q.Code));

                db.ReloadTable(new[] { new Quote { Code = "Z" } }.ToList(), "quote", "q");
                Assert.Equal("Z", db.FindByTable<Quote>("quote", "q").Single().Code);
                // A null list leaves the table as it was, so Z is still read back.
                db.ReloadTable<Quote>(null, "quote", "q");
                Assert.Equal("Z", db.FindByTable<Quote>("quote", "q").Single().Code);

                db.DeleteDateBase("quote");
                Assert.Empty(Directory.GetFiles(dir, "*.db"));
            }
            finally
            {
                Environment.CurrentDirectory = old;
                Directory.Delete(dir, true);
            }
        }
    }
}
