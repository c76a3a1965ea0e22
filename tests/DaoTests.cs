/*
 * xUnit builds a new DaoTests instance for each test, so the constructor and Dispose run around
 * every test. The constructor seeds a fresh file through one context, closes it, and opens a
 * second context that the test uses. Expected lists follow the order the DAO returns, which,
 * unless Order is given, is Id descending.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using dordeDex.Common.Entity;
using Example;
using Xunit;

namespace dordeDex.Tests
{
    /// <summary>
    /// CommonDao's jobs through the example's BookDao, on the SQL Server stand-in. Each test starts
    /// from the example's four books, saved with Ids 1 to 4, and a new context, as a caller's request would.
    /// </summary>
    public class DaoTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        private readonly LibraryDb db;
        private readonly BookDao dao = new BookDao();

        public DaoTests()
        {
            // The seeding context is disposed before db opens, so the tests read rows from the
            // file and not entities that the first context tracks.
            using (LibraryDb seed = LibraryDb.Create(file))
            {
                dao.Save(Program.FourBooks(), seed);
            }
            db = LibraryDb.Open(file);
        }

        public void Dispose()
        {
            db.Dispose();
            File.Delete(file);
        }

        private static Dictionary<string, object> Condition(string key, object value)
        {
            return new Dictionary<string, object> { { key, value } };
        }

        private List<string> Titles(QueryParam param)
        {
            return dao.QueryByParam(param, db).Select(x => x.Title).ToList();
        }

        [Fact]
        public void QueryByParamAppliesEachKindOfCondition()
        {
            Assert.Equal(new[] { "Emma" }, Titles(new QueryParam { Filter = Condition("Title", "Emma") }));
            // Search "u" matches Dune, Ulysses and Dubliners, Neq drops Dune, and ascending pages
            // put Dubliners at 152 before Ulysses at 730.
            Assert.Equal(new[] { "Dubliners", "Ulysses" }, Titles(new QueryParam
            {
                Search = Condition("Title", "u"), Neq = Condition("Title", "Dune"), Order = Condition("Pages", "asc")
            }));
            // Pages from 412 up to, but not including, 730 keep Dune and Emma, with Emma first
            // since its Id 2 is higher.
            Assert.Equal(new[] { "Emma", "Dune" }, Titles(new QueryParam { Geq = Condition("Pages", 412), Lt = Condition("Pages", 730) }));
            // Over 412 up to and including 730 keeps Emma and Ulysses, with Ulysses (Id 3) first.
            Assert.Equal(new[] { "Ulysses", "Emma" }, Titles(new QueryParam { Gt = Condition("Pages", 412), Leq = Condition("Pages", 730) }));
            // The date bounds work like the numeric ones: Geqd keeps Dubliners at its exact date,
            // and Ltd drops Dune at its exact date.
            Assert.Equal(new[] { "Dubliners", "Ulysses" }, Titles(new QueryParam
            {
                Geqd = Condition("Published", new DateTime(1914, 6, 15)), Ltd = Condition("Published", new DateTime(1965, 8, 1))
            }));
            // Here the bounds flip: Gtd drops Dubliners, Leqd keeps Dune, and Emma is older than
            // both.
            Assert.Equal(new[] { "Ulysses", "Dune" }, Titles(new QueryParam
            {
                Gtd = Condition("Published", new DateTime(1914, 6, 15)), Leqd = Condition("Published", new DateTime(1965, 8, 1))
            }));
        }

        [Fact]
        public void QueryByParamSkipsEmptyValuesAndOrdersByIdDescending()
        {
            // An empty filter value is expected to be ignored, so all four books come back.
            List<Book> books = dao.QueryByParam(new QueryParam { Filter = Condition("Title", "") }, db);
            Assert.Equal(new[] { 4, 3, 2, 1 }, books.Select(x => x.Id));
            // books[0] is Dubliners (Id 4), and its date checks that Published survives the
            // mapping to the PublishDate column.
            Assert.Equal(new DateTime(1914, 6, 15), books[0].Published);
        }

        [Fact]
        public void PagedQueryCountsTheMatchesAndClampsPastTheLastPage()
        {
            int totalNum, currentPage;
            // The three "u" titles sorted by pages are Dubliners 152, Dune 412 and Ulysses 730, so
            // page 2 of size 2 holds only Ulysses. The upper-case "ASC" checks that the direction
            // is matched regardless of case.
            QueryParam param = new QueryParam { Search = Condition("Title", "u"), Order = Condition("Pages", "ASC"), PageIndex = 2, PageSize = 2 };
            List<Book> page = dao.QueryByParam(param, db, out totalNum, out currentPage);
            Assert.Equal(new[] { "Ulysses" }, page.Select(x => x.Title));
            Assert.Equal(3, totalNum);
            Assert.Equal(2, currentPage);

            // Four rows at three a page give two pages, so PageIndex 9 is expected to come back as
            // page 2 holding Id 1.
            page = dao.QueryByParam(new QueryParam { PageIndex = 9, PageSize = 3 }, db, out totalNum, out currentPage);
            Assert.Equal(new[] { 1 }, page.Select(x => x.Id));
            Assert.Equal(4, totalNum);
            Assert.Equal(2, currentPage);
        }

        [Fact]
        public void SaveReturnsTheCountOrTheNewId()
        {
            // A list save is expected to return the count, 2 (giving Ids 5 and 6), and a single
            // save the new Id, 7.
            Assert.Equal(2, dao.Save(new List<Book> { new Book { Title = "Nana" }, new Book { Title = "Kim" } }, db));
            Assert.Equal(7, dao.Save(new Book { Title = "Ubik", Pages = 202 }, db));
            Assert.Equal(202, dao.QueryByParam(new QueryParam { Filter = Condition("Id", 7) }, db).Single().Pages);
        }

        [Fact]
        public void UpdateWritesOneRecordAndMany()
        {
            Assert.Equal(1, dao.Update(new Book { Id = 1, Title = "Dune Messiah", Pages = 256, Published = new DateTime(1969, 1, 1) }, db));
            Assert.Equal(2, dao.Update(new List<Book> { new Book { Id = 2, Title = "Persuasion" }, new Book { Id = 3, Title = "Finnegans Wake" } }, db));
            // The titles come back in Id-descending order, 4 to 1, showing that the three updated
            // rows changed and Dubliners did not.
            Assert.Equal(new[] { "Dubliners", "Finnegans Wake", "Persuasion", "Dune Messiah" }, Titles(new QueryParam()));
            // A new context opened on the file shows what was written, rather than entities cached
            // in db.
            Book dune = dao.QueryByParam(new QueryParam { Filter = Condition("Id", 1) }, LibraryDb.Open(file)).Single();
            Assert.Equal(256, dune.Pages);
            Assert.Equal(new DateTime(1969, 1, 1), dune.Published);
        }

        [Fact]
        public void DeleteRemovesOneIdAndMany()
        {
            // Removing Ids 1, 2 and 3 in two calls leaves only Dubliners.
            Assert.Equal(1, dao.Delete(1, db));
            Assert.Equal(2, dao.Delete(new List<int> { 2, 3 }, db));
            Assert.Equal(new[] { "Dubliners" }, Titles(new QueryParam()));
        }

        [Fact]
        public void ToDictionaryKeysTheMatchesById()
        {
            // "Du" matches Dune (1) and Dubliners (4), and the keys are expected in Id-descending
            // order.
            Dictionary<int, Book> books = dao.ToDictionary(new QueryParam { Search = Condition("Title", "Du") }, db);
            Assert.Equal(new[] { 4, 1 }, books.Keys);
            Assert.Equal("Dubliners", books[4].Title);
        }
    }
}
