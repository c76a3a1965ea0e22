using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;
using System.Data.Entity;
using dordeDex.Common.Dao;
using dordeDex.Common.Entity;
using dordeDex.Utils;
using Stubs;

namespace Example
{
    /// <summary>
    /// The caller's entity.
    /// </summary>
    public class Book : ICommonEntity<BookOrm>
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int Pages { get; set; }
        public DateTime Published { get; set; }
    }

    /// <summary>
    /// Its EF6 class; its property names are the table's columns.
    /// </summary>
    [Table("Book")]
    public class BookOrm
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Pages { get; set; }
        public DateTime PublishDate { get; set; }
    }

    /// <summary>
    /// The caller's DbContext, on the SQL Server stand-in.
    /// </summary>
    [DbConfigurationType(typeof(SqlServerStubConfiguration))]
    public class LibraryDb : DbContext
    {
        static LibraryDb()
        {
            Database.SetInitializer<LibraryDb>(null);
        }

        public LibraryDb(DbConnection connection) : base(connection, true)
        {
        }

        public DbSet<BookOrm> Books { get; set; }

        /// <summary>
        /// Opens a context on a database file.
        /// </summary>
        public static LibraryDb Open(string file)
        {
            return new LibraryDb(new SqlServerStubConnection("Data Source=" + file));
        }

        /// <summary>
        /// Opens a context on a new database file that holds the Book table.
        /// </summary>
        public static LibraryDb Create(string file)
        {
            LibraryDb db = Open(file);
            db.Database.ExecuteSqlCommand("CREATE TABLE Book (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, Pages INTEGER, PublishDate DATETIME)");
            return db;
        }
    }

    /// <summary>
    /// The caller's data-access class.
    /// </summary>
    public class BookDao : CommonDao<Book, BookOrm>
    {
        private static readonly Dictionary<string, string> columns = new Dictionary<string, string>
        {
            { "Id", "Id" }, { "Title", "Name" }, { "Pages", "Pages" }, { "Published", "PublishDate" }
        };

        protected override string GetColumnName(string name)
        {
            return columns[name];
        }

        protected override List<string> GetColumnNames()
        {
            return new List<string> { "Title", "Pages", "Published" };
        }

        protected override Book ToEntity(BookOrm s)
        {
            Book t = new Book();
            EntityPropHelper<Book, BookOrm>.CopyProp(s, t, columns);
            return t;
        }

        protected override BookOrm ToOrm(Book t)
        {
            BookOrm s = new BookOrm();
            EntityPropHelper<Book, BookOrm>.CopyProp(t, s, columns);
            return s;
        }

        protected override string GetTableName()
        {
            return "Book";
        }
    }
}
