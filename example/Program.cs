/*
 * Creates a throwaway database file, saves four books through BookDao, and prints a substring
 * search and one page of a paged query. It then starts the log service on a throwaway log file,
 * wraps the same dao in a Castle DynamicProxy class proxy with a ServiceInterceptor, and prints a
 * query made through that proxy. The order matters: the books must be saved before any query, and
 * the service must be listening before the proxied call. The log file is read only after the
 * service is disposed, and each file is deleted once its owner is closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Castle.DynamicProxy;
using dordeDex.Common.Entity;
using Stubs;

namespace Example
{
    /// <summary>
    /// Uses the library as a caller would: a CommonDao subclass on the SQL Server stand-in, and the same
    /// DAO wrapped in a ServiceInterceptor proxy that logs to the log-service stand-in.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // A Guid name gives each run its own file, and LibraryDb.Create needs that because it
            // issues CREATE TABLE, which fails if the table already exists.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            using (LibraryDb db = LibraryDb.Create(file))
            {
                BookDao dao = new BookDao();
                dao.Save(FourBooks(), db);

                Console.WriteLine("Titles with 'u', newest Id first:");
                // The tests expect "u" to match three titles, Ulysses among them, so the match
                // ignores case.
                Print(dao.QueryByParam(new QueryParam { Search = new Dictionary<string, object> { { "Title", "u" } } }, db));

                int totalNum, currentPage;
                // Four books at three a page make two pages: page 1 holds Ids 4, 3 and 2, and page
                // 2 holds only Id 1, so currentPage comes back as 2 and totalNum as 4.
                List<Book> page = dao.QueryByParam(new QueryParam { PageIndex = 2, PageSize = 3 }, db, out totalNum, out currentPage);
                Console.WriteLine("Page {0} of 3 a page, {1} in all:", currentPage, totalNum);
                Print(page);

                string logFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
                using (LogServiceStub logService = new LogServiceStub(logFile))
                {
                    logService.Start();
                    // The class proxy forwards calls to the existing dao, so it sees the saved
                    // books, and the interceptor runs around each intercepted call.
                    BookDao service = new ProxyGenerator().CreateClassProxyWithTarget(dao, new ServiceInterceptor("alice", "/books"));
                    Console.WriteLine("Through the proxy, books over 450 pages:");
                    // Over 450 pages are Emma at 474 and Ulysses at 730.
                    Print(service.QueryByParam(new QueryParam { Gt = new Dictionary<string, object> { { "Pages", 450 } } }, db));
                }
                Console.WriteLine("The log service received:");
                Console.Write(File.ReadAllText(logFile));
                File.Delete(logFile);
            }
            // LibraryDb was built with contextOwnsConnection true, so leaving the using block
            // above has already disposed the connection that held the file.
            File.Delete(file);
        }

        /// <summary>
        /// The books that the example saves, and the tests too.
        /// </summary>
        public static List<Book> FourBooks()
        {
            // No Ids are set, so the database assigns them, and the tests rely on this list order
            // giving Ids 1 to 4.
            return new List<Book>
            {
                new Book { Title = "Dune", Pages = 412, Published = new DateTime(1965, 8, 1) },
                new Book { Title = "Emma", Pages = 474, Published = new DateTime(1815, 12, 23) },
                new Book { Title = "Ulysses", Pages = 730, Published = new DateTime(1922, 2, 2) },
                new Book { Title = "Dubliners", Pages = 152, Published = new DateTime(1914, 6, 15) }
            };
        }

        private static void Print(List<Book> books)
        {
            books.ForEach(x => Console.WriteLine("  {0} {1}, {2} pages, {3:yyyy-MM-dd}", x.Id, x.Title, x.Pages, x.Published));
        }
    }
}
